using UnityEngine;
using System.Collections.Generic;

/**
 * Linear interpolator of 2D data.
 */
public class UTLinearInterpolator : UTIInterpolator
{
	// List of positions on the x coordinate axe. The first value is 0, the last one is the lenght.
	private List<float> Positions = new List<float>();
	
	// List of positions on the y axe.
	private List<float> Heights = new List<float>();
	
	/// <summary>
	/// Add the specified data position and height.
	/// </summary>
	/// <param name='position'>
	/// Position, a value between 0 and Lenght. The representation of the x coordinate axe.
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
	/// Interpolatate the specified x position.
	/// </summary>
	/// <param name='position'>
	/// Position, a value along the x axe.
	/// </param>
	/// <returns>
	/// The interpolated height.
	/// </returns>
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
		// Only reached when position lies strictly inside the first and last positions, so the
		// match is always found before i + 1 runs past the end, provided positions were added in
		// ascending order.
		for(int i=0; i < Positions.Count; i++)
			if (Positions[i] < position && position <= Positions[i + 1])
			{
				index = i;
				break;
			}
		
		// y = AX + B, with	A = delta Heights / delta Positions && B = Heights - A * Positions
		int next = index + 1;
		float deltaPos = Positions[next] - Positions[index];
		float deltaHeigh = Heights[next] - Heights[index];
		// Slope of the segment; two points with the same position give a zero deltaPos and an
		// infinite or NaN slope.
		float A = deltaHeigh / deltaPos;
		// Example: points (0, 0) and (10, 4) at position 5 give A = 0.4 and a height of 2.
		return A * (position - Positions[index]) + Heights[index];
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
	/// Gets a value indicating whether this instance is initialized.
	/// </summary>
	/// <value>
	/// <c>true</c> if this instance is initialized; otherwise, <c>false</c>.
	/// constraint >0 just asks for 1 element :-)
	/// </value>
	public bool IsInitialized
	{
		// A single point at a position above 0 already counts as initialized; points starting at 0
		// need a later point above 0.
		get { return Length > 0; }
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
		// An empty list reads as 0, so an interpolator with no points returns 0 for every
		// position.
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
