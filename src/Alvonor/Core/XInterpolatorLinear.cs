/*
 * Stores sample points as parallel position and height lists and returns the height at any
 * position by drawing a straight line between the two neighbouring points. Add appends to both
 * lists together, so index i in one always matches index i in the other. Interpolate holds the end
 * heights beyond the first and last position and otherwise finds the segment that encloses the
 * position.
 */
using System.Collections;
using System.Collections.Generic;
using Alvonor.Core;
using UnityEngine;

namespace Alvonor.Core
{
	public class XInterpolatorLinear : IEnumerable, XIInterpolator
	{
		List<float> mPositions = new List<float>();
		List<float> mHeights = new List<float>();

		IEnumerator IEnumerable.GetEnumerator()
		{
			// Yields each point's position then its height, e.g. points (0,0),(10,20) give
			// 0,0,10,20.
			List<float> lAll = new List<float>();
			for (int i = 0; i < mPositions.Count; i++)	{
				lAll.Add(mPositions[i]);
				lAll.Add(mHeights[i]);
			}
			return lAll.GetEnumerator();
		}

		public IEnumerable<float> Positions {
			get{ return mPositions; }
		}
		public IEnumerable<float> Heights {
			get{ return mHeights; }
		}

		public void Add(float position, float height)
		{
			mPositions.Add(position);
			mHeights.Add(height);
		}
		public float Interpolate(float position)
		{
			// With no points, both First and Last give 0, so any position returns 0.
			if(position<=First(mPositions))
				return First(mHeights);
			else if(position>=Last(mPositions))
				return Last(mHeights);
			else
			{
				// Find the Height point
				int pid = 0;
				// Takes the first i with p[i] < position <= p[i+1]; if none matches, pid stays 0.
				for (int i = 0; i < mPositions.Count; i++)
					if (mPositions[i] < position && position <= mPositions[i + 1]) 			
				{
					pid = i;
					break;
				}
			    int nid = pid+1;
				float dist = (mPositions[nid] - mPositions[pid]);
				float height = mHeights[nid]-mHeights[pid];
				float grad = height/dist;

				// E.g. points (0,0),(10,20) and position 5: grad is 2, so the result is 2*5+0 =
				// 10.
				return grad * (position-mPositions[pid])+mHeights[pid];
			}
		}

		public float Length
		{ 
			get{
				if (mPositions == null) return 0;
				if (mPositions.Count==0) return 0;
				if (mPositions.Count==1) return mPositions[0];
				return mPositions[mPositions.Count-1]-mPositions[0];
			}
		}
		public bool IsInitialized
		{ 
			// True when the last position exceeds the first, or when a single point has a positive
			// position.
			get{return (Length>0);}
		}

		private float First(List<float> l)
		{
			if(l.Count>0)	return l[0];
			else		return 0;
		}

		private float Last(List<float> l)
		{
			if(l.Count>0)	return l[l.Count-1];
			else		return 0;
		}
	
	}
}
