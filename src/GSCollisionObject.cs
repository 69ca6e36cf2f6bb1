/*
 * Provides stateless 2D overlap tests on plain floats: point in circle, circle against circle,
 * point in an axis-aligned square or rectangle, square against square, and segment intersection.
 * The component is a scene singleton, and Awake destroys duplicates. The area tests use strict
 * comparisons, so shapes that only touch do not count as overlapping.
 */
using UnityEngine;

public class GSCollisionObject : MonoBehaviour {
	public static GSCollisionObject Instance { get; private set;}

	void Awake(){
		// A second instance destroys its own GameObject and returns before it can take Instance.
		if ((Instance != null)&&(Instance!=this)) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
	}

	public bool PointInCircle(float xpoint, float ypoint, float radius=20.0f, float xcircle=10.0f, float ycircle=20.0f){
		float xdiff = xcircle-xpoint;
		float ydiff = ycircle-ypoint;
		float distance = Mathf.Sqrt((xdiff*xdiff)+(ydiff*ydiff));
		return distance < radius;
	}

	/// <summary>
	/// Example: radii 0.5 and 0.5 with centres 1.0 apart gives a distance of 1, which is not below
	/// 1, so the result is false.
	/// </summary>
	public bool CircleCircle(float radius1, float xcircle1, float ycircle1, float radius2, float xcircle2, float ycircle2){
		float xdiff = xcircle2-xcircle1;
		float ydiff = ycircle2-ycircle1;
		float distance = Mathf.Sqrt((xdiff*xdiff)+(ydiff*ydiff));
		return distance < (radius1+radius2);
	}

	/// <summary>
	/// radius is half the side length; the square spans xsquare±radius and ysquare±radius.
	/// </summary>
	public bool PointInSquare(float xpoint, float ypoint, float radius=20.0f, float xsquare=10.0f, float ysquare=20.0f){
		if( xpoint > (xsquare-(radius)) && xpoint < (xsquare+(radius)) && ypoint > (ysquare-(radius)) && ypoint < (ysquare+(radius)) ){
			return true;
		}
		return false;
	}

	public bool SquareOverlap(float radius, float xpoint, float ypoint, float radius2, float xpoint2, float ypoint2){
		//the squares overlap when the first centre lies in the second square grown by the first half side
		if(PointInSquare(xpoint, ypoint, radius+radius2, xpoint2, ypoint2)){
			return true;
		}
		return false;
	}

	public bool PointInRectangle(float xpoint, float ypoint, float radiusx=20.0f, float radiusy=20.0f, float xcircle=10.0f, float ycircle=20.0f){
		if( xpoint > xcircle-radiusx && xpoint < xcircle+radiusx && ypoint > ycircle-radiusy && ypoint < ycircle+radiusy){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Finds where the two infinite lines cross using determinants, then accepts the point only if
	/// it lies within both segments' bounding boxes. Example: (0,0)-(2,2) against (0,2)-(2,0) gives
	/// divider -8 and crossing point (1,1), inside both, so true.
	/// </summary>
	public bool LineInLine(float x1,float y1,float x2,float y2,float x3,float y3,
	                       float x4,float y4){
		
		float xdiff1=x1-x2;
		float xdiff2=x3-x4;
		float ydiff1=y1-y2;
		float ydiff2=y3-y4;
		float divider= (xdiff1*ydiff2)- (ydiff1*xdiff2);
		// A zero determinant means the lines are parallel or collinear, and this returns false
		// even for overlapping collinear segments.
		if(divider == 0.0f)  return false;
		
		float firstKpairs=(x1*y2)-(y1*x2);
		float secondKpairs=(x3*y4)-(y3*x4);

		float Px=((firstKpairs*xdiff2)-(xdiff1*secondKpairs))/divider;
		float Py=((firstKpairs*ydiff2)-(ydiff1*secondKpairs))/divider;
		// Uses strict outside tests, so a crossing exactly on an endpoint still counts as a hit.
		if(Px < Mathf.Min(x1,x2) || Px > Mathf.Max(x1,x2)
		   || Px < Mathf.Min(x3,x4) || Px > Mathf.Max(x3,x4)
		   )  return false;
		if(Py < Mathf.Min(y1,y2) || Py > Mathf.Max(y1,y2)
		   || Py < Mathf.Min(y3,y4) || Py > Mathf.Max(y3,y4)
		   )  return false;
		
		return true;
	}
	 
}
