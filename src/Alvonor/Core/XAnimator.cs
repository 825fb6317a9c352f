/*
 * Tracks the play time of one interpolator and asks it for the value at that time. It starts
 * stopped, so nothing advances until Restart is called. Update then adds time, and Animate reads
 * the current value.
 */
namespace Alvonor.Core
{
	/// <summary>
	/// Time-based animation state over an interpolator, as UTAnimator is over UTIInterpolator.
	/// </summary>
	public class XAnimator
	{
		public XIInterpolator Interpolator { get; set; }
		public float LocalTime { get; private set; }
		public bool IsCycled { get; set; }
		public bool IsPlaing { get; private set; }

		public XAnimator(XIInterpolator interpolator, bool cycled)
		{
			Interpolator = interpolator;
			IsCycled = cycled;
		}

		public void Update(float deltaTime)
		{
			if (!IsPlaing) return;

			LocalTime += deltaTime;

			// The test is strict, so a time exactly equal to Length is kept. On overrun, both
			// branches drop the overshoot and reset to 0, so after a stop Animate gives the value
			// at time 0.
			if (LocalTime > Interpolator.Length) {
				if (IsCycled)
					Restart();
				else
					Stop();
			}
		}

		public void Stop()
		{
			IsPlaing = false;
			LocalTime = 0;
		}

		public void Restart()
		{
			IsPlaing = true;
			LocalTime = 0;
		}

		public float Animate()
		{
			return Interpolator.Interpolate(LocalTime);
		}
	}
}
