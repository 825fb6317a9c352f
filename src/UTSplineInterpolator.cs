using UnityEngine;
using System.Collections.Generic;

/**
 * Spline interpolator helper
 */
public class UTSplineInterpolator : UTIInterpolator
{
	// List of positions on the x coordinate axe. The first value is 0, the last one is the lenght.
	private List<float> Positions = new List<float>();
	
	// List of positions on the y axe.
	private List<float> Heights = new List<float>();
	
	/// <summary>
	/// Add the specified data position and height.
	/// </summary>
	/// <param name='position'>
	/// Position, a value between 0 and Lenght. Representation of the x coordinate axe.
	/// </param>
	/// <param name='height'>
	/// Height, a value.
	/// </param>
	public void Add(float position, float height)
	{
		Positions.Add(position);
		Heights.Add(height);
	}
	
	/// <summary>
	/// Interpolatate the specified position.
	/// </summary>
	/// <param name='position'>
	/// Position, a value between 0 and Lenght. Representation of the x coordinate axe.
	/// </param>
	public float Interpolatate(float position)
	{
		//
		// Our position is out of the range, just return the First/End item
		//
		if (position <= First(Positions))
			return First(Heights); 
		
		// Both end checks run first, so the segment search below never sees a position outside the
		// range.
		if (position >= Last(Positions))
			return Last(Heights);	
		
		//
		// Now we have to find which segment is our of (between)
		//
		int index = 0;		
		// Only reached for positions strictly inside the range, so the match comes before i + 1
		// passes the end, given ascending positions.
		for(int i=0; i < Positions.Count; i++)
			if (Positions[i] < position && position <= Positions[i + 1])
			{
				index = i;
				break;
			}
		
		// y = H - (cos(Bx) - 1) * A / 2, with A = delta Heights && B = PI / delta Positions
		int next = index + 1;
		float deltaPos = Positions[next] - Positions[index];
		float deltaHeigh = Heights[next] - Heights[index];
        float x = position - Positions[index];
        // B runs from 0 at the segment start to PI at its end, so the cosine goes from 1 to -1.
        float B = (Mathf.PI * x) / deltaPos;
		// The curve starts and ends on the two heights with a flat slope at both ends; example:
		// heights 0 and 4 over 0..10 at position 5 give 2.
		return (Heights[index] - ((Mathf.Cos(B) - 1)) * deltaHeigh / 2);
	}
	
	/// <summary>
	/// Gets the length.
	/// </summary>
	/// <value>
	/// The length.
	/// </value>
	public float Length
	{
		get
		{
			if (Positions == null) 
				return 0;
			
			if (Positions.Count == 0) 
				return 0;
			
			if (Positions.Count == 1)
				return Positions[0];
			
			// With the first position at 0 this sum is the last position; example: positions 0, 5,
			// 10 give a length of 10.
			return Positions[Positions.Count - 1] + Positions[0];
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether this instance is initialized (positions are provided).
	/// </summary>
	/// <value>
	/// <c>true</c> if this instance is initialized; otherwise, <c>false</c>.
	/// </value>
	public bool IsInitialized
	{
		get {return Length > 0;}
	}
	
#region Private_Methods
	
	/// <summary>
	/// Return the first.
	/// </summary>
	/// <param name='l'>
	/// List, the list to interpolate on.
	/// </param>
	/// <returns>
	/// Return the first value of teh list.
	/// </returns>
	private float First(List<float> l)
	{
		if (l.Count > 0) 
			return l[0];
		
		return 0;
	}
	
	/// <summary>
	/// Return the last.
	/// </summary>
	/// <param name='l'>
	/// List, the list to interpolate on.
	/// </param>
	/// <returns>
	/// The last, the last value of the list.
	/// </returns>
	private float Last(List<float> l)
	{
		if (l.Count > 0) 
			return l[l.Count - 1];
		
		return 0;
	}
	
#endregion
}
