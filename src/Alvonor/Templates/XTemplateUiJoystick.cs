/*
 * Turns a dragged UI foreground into a virtual stick whose offset from the root's center is
 * published as two named axes in a static table that any code can read through GetAxis. Drags are
 * tracked by three EventTrigger entries added when Foreground is set; begin-drag starts a
 * coroutine loop that follows the pointer while dragged and glides the foreground back to center
 * over Time after release. The same static state also records which pointer ids are in use by any
 * joystick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Alvonor.Core;

namespace Alvonor.Templates
{
	[XType("Ui.Joystick")]
	public class XTemplateUiJoystick : XTemplateBase
	{
		/// <summary>
		/// Shared by every joystick instance; two joysticks using the same axis name overwrite each
		/// other's value.
		/// </summary>
		private static Dictionary<string, float> mAxis = new Dictionary<string, float>();
		private static HashSet<int> mUsedPointerIds = new HashSet<int>();

		private RectTransform mRoot;
		private RectTransform mForeground;
		/// <summary>
		/// The root radius minus the foreground radius; a root of radius 100 with a foreground of
		/// radius 30 gives 70, so the foreground never leaves the root.
		/// </summary>
		private float mForegroundMoveRadius;
		private string mAxisX = string.Empty;
		private string mAxisY = string.Empty;
		private bool mIsDragged;
		private Vector2 mDragCoords;

		[XProperty]
		public string Foreground
		{
			get { return mForeground != null ? mForeground.name : string.Empty; }
			set { OnForegroundSet(value); }
		}

		[XProperty]
		public string AxisX
		{
			get { return mAxisX; }
			set
			{
				mAxisX = value;

				// Setting an axis name registers it with 0, so GetAxis has an entry before the
				// first drag.
				SetAxis(mAxisX, 0);
			}
		}

		[XProperty]
		public string AxisY
		{
			get { return mAxisY; }
			set
			{
				mAxisY = value;

				SetAxis(mAxisY, 0);
			}
		}

		[XProperty]
		public float Time { get; set; }

		public bool IsDragged
		{
			get { return mIsDragged; }
		}

		public Vector2 DragCoords
		{
			get { return mDragCoords; }
		}

		public bool IsTweenerAlive { get; private set; }

		public static float GetAxis(string name)
		{
			// Unknown names read as 0 rather than throwing.
			return mAxis.ContainsKey(name) ? mAxis[name] : 0;
		}

		public static bool CheckIfPointerIdUsed(int pointerId)
		{
			return mUsedPointerIds.Contains(pointerId);
		}

		/// <summary>
		/// Adds a new axis-key value
		/// </summary>
		private static void SetAxis(string name, float value)
		{
			mAxis[name] = value;
		}

		/// <summary>
		/// INIT SINGLE TIME: Binds foreground to the current component
		/// </summary>
		private void OnForegroundSet(string foregroundName)
		{
			mForeground = UTTransform.Find<RectTransform>(base.transform, foregroundName);
			if (mForeground == null)
			{
				XLog.OutError("[TEMPLATE] XTemplateUiJoystick - couldn't find specified foreground '{0}' via template '{1}'!",
					foregroundName, name);
				return;
			}

			mRoot = transform.GetComponent<RectTransform>();
			// Needs the foreground found first; any later change to either rect's size is not
			// reflected until Foreground is set again.
			mForegroundMoveRadius = (mRoot.Radius() - mForeground.Radius());

			// Event trigger
			EventTrigger eventTrigger = mForeground.GetComponent<EventTrigger>();
			if (eventTrigger == null)
			{
				eventTrigger = mForeground.gameObject.AddComponent<EventTrigger>();
			}

			EventTrigger.Entry beginDragEntry = new EventTrigger.Entry();
			beginDragEntry.eventID = EventTriggerType.BeginDrag;
			beginDragEntry.callback.AddListener((eventData) => OnBeginDrag(eventData as PointerEventData));
			eventTrigger.triggers.Add(beginDragEntry);

			EventTrigger.Entry dragEntry = new EventTrigger.Entry();
			dragEntry.eventID = EventTriggerType.Drag;
			dragEntry.callback.AddListener((eventData) => OnDrag(eventData as PointerEventData));
			eventTrigger.triggers.Add(dragEntry);

			EventTrigger.Entry endDragEntry = new EventTrigger.Entry();
			endDragEntry.eventID = EventTriggerType.EndDrag;
			endDragEntry.callback.AddListener((eventData) => OnEndDrag(eventData as PointerEventData));
			eventTrigger.triggers.Add(endDragEntry);

			XLog.Out("[TEMPLATE] XTemplateUiJoystick.OnSetup(...) - EventTrigger prepared. ");
		}

		private void OnBeginDrag(PointerEventData pointer)
		{
			XLog.Out("[TEMPLATE] XTemplateUiJoystick.OnBeginDrag(...)");

			mIsDragged = true;
			mDragCoords = pointer.position;

			if (!mUsedPointerIds.Contains(pointer.pointerId))
			{
				mUsedPointerIds.Add(pointer.pointerId);
			}

			// Only one tween loop runs at a time. A new drag during the return glide is picked up
			// by the existing loop through IsDragged and DragCoords.
			if (!IsTweenerAlive)
			{
				RectTransform fore = mForeground;
				float radius = mForegroundMoveRadius;
				XTemplateUiJoystick root = this;
				XIInterpolator interpolatorX = null;
				XIInterpolator interpolatorY = null;
				float returnTime = Time;
				string axixXname = mAxisX;
				string axixYname = mAxisY;

				// Setting IsTweenerAlive at the start of the chain blocks a second loop from
				// starting on the next begin-drag.
				XCoroutine.ICoroutine whileCondition = XCoroutine.Action(XCoroutine.Create(), () => { IsTweenerAlive = true; });

				XCoroutine.Invoke(
					XCoroutine.Action(
						XCoroutine.While(whileCondition, () =>
						{
							Vector2 center = XTransform.Center(mRoot);

							if (root.IsDragged)
							{
								// Clearing the interpolators means that after a re-drag, the next
								// release builds a fresh glide from the new position.
								interpolatorX = null;
								interpolatorY = null;

								XLog.Out("DRAGGED");

								Vector2 dragCoords = root.DragCoords;
								float distance = (dragCoords - center).magnitude;

								// Example with center (0,0) and radius 70: a drag at (35,0) places
								// the foreground there and AxisX becomes 0.5; a drag at (140,0) is
								// clamped along its direction to (70,0) and AxisX becomes 1.
								if (distance <= radius)
								{
									fore.position = root.DragCoords.ToVector3();
								}
								else
								{
									Vector2 direction = (dragCoords - center).normalized;
									Vector2 position = direction * radius + center;
									fore.position = position.ToVector3();
								}

								// Dividing by the radius keeps each axis within -1 to 1 while
								// dragged.
								SetAxis(axixXname, (fore.position.x - center.x) / radius);
								SetAxis(axixYname, (fore.position.y - center.y) / radius);
							}
							else
							{
								if (interpolatorX == null && interpolatorX == null)
								{
									interpolatorX = new XInterpolatorSpline();

									interpolatorX.Add(0, fore.position.x);
									// The spline holds the current position from now and reaches
									// the center at now plus returnTime; the key at time 0 pins
									// the curve before the current time.
									interpolatorX.Add(UnityEngine.Time.time, fore.position.x);
									interpolatorX.Add(UnityEngine.Time.time + returnTime, center.x);

									interpolatorY = new XInterpolatorSpline();
									interpolatorY.Add(0, fore.position.y);
									interpolatorY.Add(UnityEngine.Time.time, fore.position.y);
									interpolatorY.Add(UnityEngine.Time.time + returnTime, center.y);
								}

								float x = interpolatorX.Interpolate(UnityEngine.Time.time);
								float y = interpolatorY.Interpolate(UnityEngine.Time.time);

								fore.position = new Vector3(x, y, 0);

								SetAxis(axixXname, (fore.position.x - center.x) / radius);
								SetAxis(axixYname, (fore.position.y - center.y) / radius);

								// The loop ends only when the interpolated point equals the center
								// exactly; returning true is the exit signal that the predicate
								// below checks.
								if (x == center.x && y == center.y)
								{
									return true;
								}
							}

							return false;
						},
						(exit) => { return exit == true; }),
					() => { IsTweenerAlive = false; }));
			}
		}

		private void OnDrag(PointerEventData pointer)
		{
			XLog.Out("[TEMPLATE] XTemplateUiJoystick.OnDrag(...)");

			// Only the coordinates change here; the running loop picks them up on its next step.
			mDragCoords = pointer.position;
		}

		private void OnEndDrag(PointerEventData pointer)
		{
			XLog.Out("[TEMPLATE] XTemplateUiJoystick.OnEndDrag(...)");

			// Clearing the flag switches the loop into its return glide.
			mIsDragged = false;
			mDragCoords = default(Vector2);

			if(mUsedPointerIds.Contains(pointer.pointerId))
			{
				mUsedPointerIds.Remove(pointer.pointerId);
			}
		}
	}
}
