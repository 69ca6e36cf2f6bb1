// Stand-in for UnityStandardAssets.ImageEffects.Grayscale, the camera's grey image effect: it keeps its
// enabled flag and intensity; nothing is drawn.
namespace UnityStandardAssets.ImageEffects
{
	public class Grayscale : UnityEngine.Behaviour
	{
		public float intensity;
	}
}
