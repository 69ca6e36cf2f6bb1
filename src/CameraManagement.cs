/*
 * Tracks the orthographic main camera's visible world rectangle, moves a virtual camera position
 * toward a target while keeping the view inside the level field plus a border, and turns world
 * points into view-relative points with an optional shake offset. Init must run first to measure
 * the screen edges, and copyFieldLimitsAndLandscapeSpeed next to fetch field limits and landscape
 * speeds, before setPos is used. Each frame setPos updates pos, doRumble advances any shake, and
 * getRelativePos subtracts pos and adds the shake offset. The edge and square tests answer whether
 * points are visible.
 */
using UnityEngine;

/// This class manages the main camera. Controls the rumble and keeps the view inside the playfield.
public class CameraManagement {
	
	/// <summary>
	/// Set by the constructor, so it refers to the most recently constructed object.
	/// </summary>
	public static CameraManagement Instance { get; private set;}
	
	public float leftSideOfScreen;
	public float rightSideOfScreen;
	public float topSideOfScreen;
	public float bottomSideOfScreen;
	public float shortestSideOfScreen;
	public float longestSideOfScreen;
	public float widest;
	public float narrowest;
	public float ScreenWidth;
	public float ScreenHeight;
	
	private float speedlandscapex;
	private float speedlandscapey;

	
	
	private float border;
	private float camrotside;
	private float fieldxlimit;
	private float fieldylimit;
	private const int RUMBLE = 5;
	private int dorumble;
	private int schockwave;
	private int rumble;
	private Vector2 rumblepos;
	/// <summary>
	/// Pairs of x,y shake offsets, one pair per rumble frame; five pairs match RUMBLE, so index
	/// 2*rumble+1 stays at most 9 while a shake runs. The three tables differ only in amplitude.
	/// </summary>
	private static readonly float[] DORUMBLE = {0, 0, 0.035f, 0, -0.035f, 0.035f, 0, -0.035f, 0.035f, 0.035f};
	private static readonly float[] DOMEDRUMBLE = {0, 0, 0.05f, 0, -0.05f, 0.05f, 0, -0.05f, 0.05f, 0.05f};
	private static readonly float[] DOBIGRUMBLE = {0, 0, 0.075f, 0, -0.075f, 0.075f, 0, -0.075f, 0.075f, 0.075f};

	private int currentscreenwidth;

	
	public CameraManagement()
	{
		Instance = this;
	}
	
	Globals globals;
	
	public void Init(){
		globals = Globals.Instance;
		
		// Half the visible width is orthographicSize times the aspect ratio; for size 5 on
		// 1920x1080 with the camera at x 0, the edges are about -8.89 and 8.89, and top and bottom
		// are 5 and -5.
		leftSideOfScreen = Camera.main.transform.position.x - Camera.main.orthographicSize * Screen.width/Screen.height;
		rightSideOfScreen = Camera.main.transform.position.x + Camera.main.orthographicSize * Screen.width/Screen.height;
		topSideOfScreen = Camera.main.transform.position.y + Camera.main.orthographicSize;
		bottomSideOfScreen = Camera.main.transform.position.y - Camera.main.orthographicSize;
		
		ScreenWidth = rightSideOfScreen - leftSideOfScreen;
		ScreenHeight = topSideOfScreen - bottomSideOfScreen;

		// Kept so checkWindowResize can notice a width change.
		currentscreenwidth = Screen.width;

		dorumble = 0;
		schockwave = 0;
		
		widest = ScreenWidth;
		if (widest < ScreenHeight)
			widest = ScreenHeight;
		narrowest = ScreenWidth;
		if (narrowest > ScreenHeight)
			narrowest = ScreenHeight;

		// The larger of the right and top edges; with camera rotation the view may show either
		// extent along any axis, so setPos clamps with this value on all four sides and the border
		// grows with it.
		camrotside = rightSideOfScreen;
		if (camrotside < topSideOfScreen)
			camrotside = topSideOfScreen;
		
		if(globals != null && globals.camerarotate)
			border = camrotside * 0.5f + 3f;
		else
			border = 3f;

	}
	
	public void copyFieldLimitsAndLandscapeSpeed()
	{
		// Shortest and longest come from the right and top edges, which are half-extents only when
		// the camera sits at the origin.
		if (topSideOfScreen < rightSideOfScreen)
		{
			shortestSideOfScreen = topSideOfScreen;
			longestSideOfScreen = rightSideOfScreen;
		}
		else
		{
			shortestSideOfScreen = rightSideOfScreen;
			longestSideOfScreen = topSideOfScreen;
		}

		// If neither level manager exists, the earlier field limits stay in place.
		if(LevelManagement.Instance != null)
		{
			fieldxlimit = LevelManagement.Instance.fieldxlimit;
			fieldylimit = LevelManagement.Instance.fieldylimit;
		}
		else if(TutorialLevelManagement.Instance != null)
		{
			fieldxlimit = TutorialLevelManagement.Instance.fieldxlimit;
			fieldylimit = TutorialLevelManagement.Instance.fieldylimit;
		}
		
		speedlandscapex = EnvironmentManagement.Instance.getlandscapespeedX();
		speedlandscapey = EnvironmentManagement.Instance.getlandscapespeedY();
	}
	
	Vector2 pos = new Vector2(0.0F, 0.0F);
	Vector2 focus = new Vector2(0.0F, 0.0F);
	
	void Start() {
		pos.x = 0;
		pos.y = 0;
	}
		
	
	public void checkWindowResize(){
		
		// Only a width change is detected; a change of height alone is not.
		if (Screen.width != currentscreenwidth)
		{
			if(LevelManagement.Instance != null)
			LevelManagement.Instance.setFieldLimits();
			else if(TutorialLevelManagement.Instance != null)
				TutorialLevelManagement.Instance.setFieldLimits();
		}
		
	}
	
	public void setRumble(int r, int doschockwave = 0) {
		// A new shake replaces the current one only when none is running or the new strength is
		// higher; with strength 2 active, setRumble(1) and setRumble(2) are ignored while
		// setRumble(3) restarts at frame 0. A pending shock wave is never overwritten.
		if (dorumble == 0 || dorumble < r) {
			dorumble = r;
			rumble = 0;	
			if (schockwave == 0)
				schockwave = doschockwave;
		}
	}
	
	public bool doRumble() {
		// Each call advances one shake frame; after RUMBLE (5) calls the shake ends and the offset
		// and shock wave are cleared, so the result stays true only during the shake.
		if(dorumble > 0) {
			rumble++;
			if(rumble >= RUMBLE) {
				dorumble = 0;
				rumblepos.x = 0;
				rumblepos.y = 0;
				schockwave = 0;
			}
		}
		return schockwave > 0;
		
	}
	
	public Vector2 getRumblePos() {
		return rumblepos;
	}

	
	/// <summary>
	/// Maps shock wave level 1, 2 and 3 to 1, 1.5 and 1.75; any other value, 0 included, gives 2.
	/// </summary>
	public float getSchockWave(){
		if(schockwave == 1)
			return 1;
		
		if(schockwave == 2)
			return 1.5f;
		
		if(schockwave == 3)
			return 1.75f;
		
		return 2.0f;
	}
	

	
	public void setPos(IMovable target) {

		// Leads the target by its camera velocity before clamping, so the view looks ahead of
		// movement.
		Vector2 postarget = target.getPos();
		postarget.x += target.getVelocityXCam();
		postarget.y += target.getVelocityYCam();
		if(globals.camerarotate)
		{
			if(postarget.x - camrotside < -(fieldxlimit+border))
				postarget.x = -(fieldxlimit + border) + camrotside;
			if(postarget.x + camrotside >  (fieldxlimit+border))
				postarget.x =  (fieldxlimit + border) - camrotside;
			if(postarget.y - camrotside < -(fieldylimit+border))
				postarget.y = -(fieldylimit + border) + camrotside;
			if(postarget.y + camrotside >  (fieldylimit+border))
				postarget.y =  (fieldylimit + border) - camrotside;
		}
		else
		{
			// Keeps each screen edge within the field limit plus border; for fieldxlimit 20,
			// border 3 and right edge 8.89, a target x of 20 is pulled back to 14.11.
			if(postarget.x + leftSideOfScreen < -(fieldxlimit+border))
				postarget.x = -(fieldxlimit + border) - leftSideOfScreen;
			if(postarget.x + rightSideOfScreen >  (fieldxlimit+border))
				postarget.x =  (fieldxlimit + border) - rightSideOfScreen;
			if(postarget.y + bottomSideOfScreen < -(fieldylimit+border))
				postarget.y = -(fieldylimit + border) - bottomSideOfScreen;
			if(postarget.y + topSideOfScreen >  (fieldylimit+border))
				postarget.y =  (fieldylimit + border) - topSideOfScreen;
		}
		// Below 1 the camera follows slowly, moving about 1.6 percent of the gap per frame at 60
		// fps. Above 50 it holds still while the counter drops 50 per second, with time at half
		// speed above 100 and three-quarter speed above 50; from 50 down it follows five times
		// faster at normal time. Starting at 150 this gives one second of each slowdown and about
		// one second of fast follow.
		if(globals.fastcameralerp < 1)
		{
			pos = Vector2.Lerp(pos, postarget, Time.deltaTime);
		}
		else if(globals.fastcameralerp >100)
		{
			globals.fastcameralerp-=Time.deltaTime * 50;
			globals.timespeed = 0.5f;
		}
		else if(globals.fastcameralerp > 50)
		{
			globals.fastcameralerp-=Time.deltaTime * 50;
			globals.timespeed = 0.75f;
		}
		else
		{
			pos = Vector2.Lerp(pos, postarget, Time.deltaTime * 5);
			globals.fastcameralerp-=Time.deltaTime * 50;
			globals.timespeed = 1;
		}
	}
	
	public Vector2 getPos()
	{
		return pos;
	}
	
	public Vector2 getRelativePos(Vector2 post, float crashing = 0, Vector2 reldiepos = new Vector2(), bool addrumble = true) {
		
		
		// The shake table is indexed by the current frame; with addrumble false the offset from
		// the last update is still added below.
		if(dorumble > 0 & addrumble) {
			float[] rumblearray = DORUMBLE;
			if(dorumble == 2)
				rumblearray = DOMEDRUMBLE;
			else if(dorumble == 3)
				rumblearray = DOBIGRUMBLE;
			rumblepos.x = rumblearray[2 * rumble];
			rumblepos.y = rumblearray[2 * rumble +1];
		}
		// Below crashing 4 the plain view-relative point is returned; from 4 to 32 it blends
		// toward a version scaled by landscape speed and shifted by the offset from reldiepos, at
		// weight 0.0357 per unit, so crashing 18 gives about 0.5; from 32 up the scaled version is
		// returned.
		if(crashing < 4.0f) {
			return new Vector2(post.x - pos.x + rumblepos.x, post.y - pos.y + rumblepos.y);
		}
		else if (crashing < 32) {
			Vector2 regpos = new Vector2(post.x - pos.x + rumblepos.x, post.y - pos.y + rumblepos.y);
			Vector2 scaledpos = new Vector2((post.x - pos.x + rumblepos.x) * speedlandscapex + (post.x - reldiepos.x),
			                                (post.y - pos.y + rumblepos.y) * speedlandscapey + (post.y - reldiepos.y));
			return Vector2.Lerp(regpos, scaledpos, 0.0357f * (crashing - 4.0f));
		}
		else {
			return new Vector2((post.x - pos.x + rumblepos.x) * speedlandscapex + (post.x - reldiepos.x), (post.y - pos.y + rumblepos.y) * speedlandscapey + (post.y - reldiepos.y));
		}
			
	}
	
	public Vector2 getBorderPos(Vector2 point, float objectSize, float borderSize, ref int frame) {
		bool left = false;
		bool right = false;
		bool top = false;
		bool bottom = false;
		
		Vector2 v = new Vector2(point.x, point.y);
		
		// A point more than objectSize beyond an edge is pulled inside that edge by borderSize.
		if(point.x < leftSideOfScreen - objectSize) {
			v.x = leftSideOfScreen + borderSize;
			left = true;
		}
		else if (point.x > rightSideOfScreen + objectSize) {
			v.x = rightSideOfScreen - borderSize;
			right = true;
		}
		
		if(point.y > topSideOfScreen + objectSize) {
			v.y = topSideOfScreen - borderSize;
			top = true;
		}
		else if (point.y < bottomSideOfScreen - objectSize) {
			v.y = bottomSideOfScreen + borderSize;
			bottom = true;
		}
		
		// Frame numbers the eight directions clockwise from bottom: 1 bottom, 2 bottom-left, 3
		// left, 4 top-left, 5 top, 6 top-right, 7 right, 8 bottom-right. A visible point leaves
		// frame unchanged.
		if(left) {
			if (top)
				frame = 4;
			else if (bottom)
				frame = 2;
			else
				frame = 3;
		}
		else if (right) {
			if (top)
				frame = 6;
			else if (bottom)
				frame = 8;
			else
				frame = 7;
		}
		else {
			if (top)
				frame = 5;
			else if (bottom)
				frame = 1;
		}
		
		return v;
	}
	
	public Vector2 getCirclePos(Vector2 point, float objectSize, float borderSize, ref int frame) {
		// Only the direction of point matters: it is scaled to length 0.9 times the shortest side,
		// so (3,4) with shortest side 5 becomes (2.7,3.6). Unity's Normalize turns a near-zero
		// vector into zero, giving the origin.
		float radius = shortestSideOfScreen*0.9f;

		
		Vector2 v = point;
		v.Normalize();
		v *= radius;

		return v;
	}
	
	public bool onCamera(Vector2 point, float objectSize) {
		// Comparisons are strict, so a point exactly objectSize past an edge counts as off camera.
		if(point.x > leftSideOfScreen - objectSize && point.x < rightSideOfScreen + objectSize &&
		   point.y < topSideOfScreen + objectSize && point.y > bottomSideOfScreen - objectSize)
			return true;
		return false;
	}
	
	public bool onSquareCamera(Vector2 point, float objectSize) {
		// Tests a square centred on the origin with half-side longestSideOfScreen, widened by
		// objectSize; the short variant below uses shortestSideOfScreen.
		if(point.x > -longestSideOfScreen - objectSize && point.x < longestSideOfScreen + objectSize &&
		   point.y < longestSideOfScreen + objectSize && point.y > -longestSideOfScreen - objectSize)
			return true;
		return false;
	}
	
	public bool onSquareCameraShort(Vector2 point, float objectSize) {
		if(point.x > -shortestSideOfScreen - objectSize && point.x < shortestSideOfScreen + objectSize &&
		   point.y < shortestSideOfScreen + objectSize && point.y > -shortestSideOfScreen - objectSize)
			return true;
		return false;
	}
	
	
}
