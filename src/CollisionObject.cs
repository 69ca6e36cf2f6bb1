using UnityEngine;

public class CollisionObject {

	public static CollisionObject Instance { get; private set;}

	public CollisionObject(){
	Instance = this;
    }


	/// <summary>
	/// Strictly inside only; a point exactly on the edge counts as outside.
	/// </summary>
	public bool PointInCircle (float xpoint , float ypoint , float radius= 20 , float xcircle = 10 , float ycircle = 20)
	{   
		
		// get distance between the point and circle's center
		// using the Pythagorean Theorem
		float distX = xcircle - xpoint;
		float distY = ycircle - ypoint;
		float distance = Mathf.Sqrt( (distX*distX) + (distY*distY) );
		
		// if the distance is less than the circle's
		// radius the point is inside!
		if (distance < radius) {
			return true;
		}
		return false;
	}



	/// <summary>
	/// Touching circles, where distance equals the sum of radii, are not reported.
	/// </summary>
	public bool CircleCircle(float radius1, float xcircle1, float ycircle1, float radius2, float xcircle2, float ycircle2)
	{   
		// get distance between the circle's centers
		// use the Pythagorean Theorem to compute the distance
		float distX = xcircle2 - xcircle1;
		float distY = ycircle2 - ycircle1;
		float distance = Mathf.Sqrt( (distX*distX) + (distY*distY) );
		
		// if the distance is less than the sum of the circle's
		// radii, the circles are touching!
		if (distance < radius1+radius2) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// radius is half the side length; edges are excluded.
	/// </summary>
	public bool PointInSquare (float xpoint , float ypoint , float radius= 20 , float xsquare = 10 , float ysquare = 20)
	{   

		if(xpoint > xsquare-radius && xpoint < xsquare + radius && ypoint > ysquare-radius && ypoint < ysquare +radius)
			return true;
		return false;
	}



	/// <summary>
	/// The squares overlap when the first centre lies inside the second square grown by the first
	/// half side, so enclosing and crossing squares are found too.
	/// </summary>
	public bool SquareOverlap(float radius, float xpoint , float ypoint , float radius2, float xpoint2 , float ypoint2)
	{   

		if(PointInSquare(xpoint , ypoint , radius+radius2 , xpoint2 , ypoint2))
			return true;
		return false;
	}
	
	public bool PointInRectangle (float xpoint , float ypoint , float radiusx= 20 , float radiusy= 20, float xcircle = 10 , float ycircle = 20)
	{   

		if(xpoint > xcircle-radiusx && xpoint < xcircle + radiusx && ypoint > ycircle-radiusy && ypoint < ycircle +radiusy)
			return true;
		return false;
	}
	
	/// <summary>
	/// Segment test on (x1,y1)-(x2,y2) and (x3,y3)-(x4,y4); parallel or collinear segments give a
	/// zero denominator and return false even when they overlap.
	/// </summary>
	public bool LineInLine( float x1 , float y1, float x2 , float y2, float x3, float y3, float x4 , float y4)
	{

		// calculate the denominator of the intersection point
		float denom = (x1 - x2) * (y3 - y4) - (y1 - y2) * (x3 - x4);
		if(denom == 0)
			return false;
		float xcpoint = (x1 * y2 - y1 * x2) * (x3 - x4) - (x1 - x2) * (x3 * y4 - y3 * x4);
		xcpoint/=denom;
		float ycpoint = (x1 * y2 - y1 * x2) * (y3 - y4) - (y1 - y2) * (x3 * y4 - y3 * x4);
		ycpoint/=denom;

		// check if the x- and y-coordinates are within both lines
		if ( xcpoint < Mathf.Min ( x1, x2 ) || xcpoint > Mathf.Max( x1, x2 ) ||
		    xcpoint < Mathf.Min ( x3, x4 ) || xcpoint > Mathf.Max( x3, x4 ) ) return false;
		if ( ycpoint < Mathf.Min ( y1, y2 ) || ycpoint > Mathf.Max( y1, y2 ) ||
		    ycpoint < Mathf.Min ( y3, y4 ) || ycpoint > Mathf.Max( y3, y4 ) ) return false;
		
		// the lines collide
		return true;
		
	}

}
