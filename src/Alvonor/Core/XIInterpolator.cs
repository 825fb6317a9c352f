using System.Collections.Generic;

namespace Alvonor.Core
{
	/// <summary>
	/// Curve through added (position, height) points, read at any position up to Length.
	/// </summary>
	public interface XIInterpolator
	{
		IEnumerable<float> Positions { get; }
		IEnumerable<float> Heights { get; }
		void Add(float position, float height);
		float Interpolate(float position);
		float Length { get; }
		bool IsInitialized { get; }
	}
}
