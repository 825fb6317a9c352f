/*
 * Extension and static helpers for Unity GameObjects. They search hierarchies depth-first from
 * scene roots, drive the legacy Animation component, fade material alpha, and schedule Animator
 * trigger or parameter changes across every Animator under a root. Each Animator method builds one
 * XCoroutine chain that starts with a delay of offset, appends one action per animator, runs the
 * chain with XCoroutine.Invoke, and returns an estimated total time based on MaxAnimationLength.
 * The only shared state is a lazily created CoroutineHost that is kept across scene loads.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using Alvonor.Core;

namespace Alvonor.Core
{
#region Classes
	public static class XGameObject
	{
	#region Enums
		/// <summary>
		/// Chooses the sign of the playback speed in the direction overload of Play: Forward sets
		/// +1 and Backward sets -1.
		/// </summary>
		public enum PlayDirection
		{
			Forward,
			Backward
		}
	#endregion

	#region Methods
	#region Static
	#region Public

		/// <summary>
		/// Only transforms without a parent start a walk. Each object has exactly one root, so it
		/// is listed once. FindObjectsOfType skips inactive objects, but enumerating a transform
		/// still visits inactive children.
		/// </summary>
		public static List<GameObject> FindAll()
		{
			var gameObjectList = new List<GameObject>();

			var transforms = GameObject.FindObjectsOfType(typeof(Transform));
			foreach (Transform transform in transforms) {
				if (transform.parent == null) {
					gameObjectList.AddRange(FindAll(transform.gameObject));
				}
			}

			return gameObjectList;
		}
		// PARENT-CHILD
		public static List<GameObject> FindAll(this GameObject gameObject)
		{
			// Pre-order walk: the object comes first, then each child's subtree in sibling order.
			// For example, A with children B (which has child D) and C gives A, B, D, C.
			var gameObjects = new List<GameObject>();

			gameObjects.Add(gameObject);

			foreach (Transform transform in gameObject.transform) {
				gameObjects.AddRange(FindAll(transform.gameObject));
			}

			return gameObjects;
		}

		/// <summary>
		/// Returns the first name match in pre-order, root by root, or null if none matches. When
		/// names repeat, the order in which FindObjectsOfType returns the roots decides which
		/// object is found.
		/// </summary>
		public static GameObject Find(string name)
		{
			var transforms = GameObject.FindObjectsOfType(typeof(Transform));
			foreach (Transform transform in transforms) {
				if (transform.parent == null) {
					var gameObject = Find(transform.gameObject, name);
					if (gameObject != null) {
						return gameObject;
					}
				}
			}

			return null;
		}
		// PARENT-CHILD
		public static GameObject Find(this GameObject gameObject, string name)
		{
			// The object itself is tested before its children, so among matches on one branch the
			// one nearest the root wins.
			if (gameObject.transform.name == name) {
				return gameObject.transform.gameObject;
			}

			foreach (Transform transform in gameObject.transform) {
				var go = Find(transform.gameObject, name);
				if (go != null) {
					return go;
				}
			}

			return null;
		}

		/// <summary> Runs a coroutine on a hidden object that lives for the whole run. </summary>
		public static Coroutine StartCoroutine(IEnumerator routine)
		{
			// Created on first use. Unity's overloaded null check is also true after the host has
			// been destroyed, which makes a new host. DontDestroyOnLoad keeps coroutines running
			// through scene changes.
			if (mCoroutineHost == null) {
				mCoroutineHost = new GameObject(typeof(XGameObject).Name).AddComponent<CoroutineHost>();
				UnityEngine.Object.DontDestroyOnLoad(mCoroutineHost.gameObject);
			}
			return mCoroutineHost.StartCoroutine(routine);
		}

		/// <summary>
		/// An empty MonoBehaviour, needed only because StartCoroutine is an instance method of
		/// MonoBehaviour.
		/// </summary>
		class CoroutineHost : MonoBehaviour
		{
		}

		static CoroutineHost mCoroutineHost;
	#endregion

	#region Animation

		/// <summary>
		/// Loads the clip by name through the Load extension, then hands it to the clip overload.
		/// </summary>
		public static AnimationClip Play(this GameObject gameObject, string animationName)
		{
			var clip = animationName.Load<AnimationClip>();

			return gameObject.Play(clip);
		}
		/// <summary> Plays new added animation clip from the scratch. </summary>
		public static AnimationClip Play(this GameObject gameObject, AnimationClip clip)
		{
			// A newly added Animation has playAutomatically turned off so that it does not start a
			// clip by itself.
			if (gameObject.GetComponent<Animation>() == null) {
				gameObject.AddComponent<Animation>();
				gameObject.GetComponent<Animation>().playAutomatically = false;
			}

			if (clip == null) {
				XLog.OutError("Couldn't play animation clip on GameObject '{0}' because 'clip==null'.", gameObject.name);
			}

			// The clip is registered under its own name and made the default clip. The
			// argument-free Play then starts that default clip.
			gameObject.GetComponent<Animation>().AddClip(clip, clip.name);
			gameObject.GetComponent<Animation>().clip = clip;
			gameObject.GetComponent<Animation>().playAutomatically = false;

			gameObject.GetComponent<Animation>().Play();

			return clip;
		}
		/// <summary> Plays new or existing animation clip to left or right. </summary>
		public static float Play(this GameObject gameObject, AnimationClip clip, PlayDirection direction)
		{
			if (gameObject.GetComponent<Animation>() == null) {
				gameObject.AddComponent<Animation>();
				gameObject.GetComponent<Animation>().playAutomatically = false;
			}

			// An already registered clip with the same name is reused. The default clip is changed
			// only when the clip is newly added.
			var prevClip = gameObject.GetComponent<Animation>().GetClip(clip.name);
			if (prevClip == null) {
				gameObject.GetComponent<Animation>().AddClip(clip, clip.name);
				gameObject.GetComponent<Animation>().clip = clip;
			}

			var state = gameObject.GetComponent<Animation>()[clip.name];
			// Only a playing state of this clip is turned around; another clip that plays is
			// stopped by the Play below.
			if (gameObject.GetComponent<Animation>().IsPlaying(clip.name)) {
				// While this clip plays, only its speed is flipped and the seconds left in the new
				// direction are returned. For a 2 s clip at time 0.5, Forward returns 1.5 and
				// Backward returns 0.5.
				if (direction == PlayDirection.Forward) {
					state.speed = XMath.One;
					return clip.length - state.time;
				}
				else {// direction == PlayDirection.Backward
					state.speed = -XMath.One;
					return state.time;
				}
			}
			else {
				// When the clip is not playing, it restarts at the start (Forward) or the end
				// (Backward) and the full length is returned.
				if (direction == PlayDirection.Forward) {
					state.speed = XMath.One;
					state.normalizedTime = XMath.Zero;
					gameObject.GetComponent<Animation>().Play(clip.name);
					return clip.length;
				}
				else {// direction == PlayDirection.Backward
					state.speed = -XMath.One;
					state.normalizedTime = XMath.One;
					gameObject.GetComponent<Animation>().Play(clip.name);
					return clip.length;
				}
			}
		}

		/// <summary>
		/// Freezes the clip at a normalized position by playing it at speed zero. For example, an
		/// offset of 0.5 holds the middle frame.
		/// </summary>
		public static void Offset(this GameObject gameObject, AnimationClip clip, float offset)
		{
			if (clip == null) {
				XLog.OutError("Couldn't offset animation clip on GameObject '{0}' because 'clip==null'.", gameObject.name);
			}

			var animation = gameObject.GetComponent<Animation>();
			if (animation == null) {
				animation = gameObject.AddComponent<Animation>();
			}

			animation.AddClip(clip, clip.name);
			animation.clip = clip;
			animation[clip.name].normalizedTime = offset;
			animation[clip.name].speed = XMath.Zero;

			animation.Play();
		}

		/// <summary>
		/// Returns false for a null object, a missing Animation component or no default clip.
		/// Otherwise it returns Animation.isPlaying, which reports whether any clip is playing.
		/// </summary>
		public static bool IsPlayed(this GameObject gameObject)
		{
			if (gameObject == null) {
				return false;
			}

			if (gameObject.GetComponent<Animation>() == null) {
				return false;
			}

			if (gameObject.GetComponent<Animation>().clip == null) {
				return false;
			}

			return gameObject.GetComponent<Animation>().isPlaying;
		}
	#endregion

	#region Component

		/// <summary>
		/// The class constraint lets interface types be passed as well as component types.
		/// </summary>
		public static bool HasComponent<TComponent>(this GameObject gameObject)
			where TComponent : class
		{
			return gameObject.GetComponent<TComponent>() != null;
		}
	#endregion

	#region Animator

		/// <summary>
		/// The spline holds alphaFrom from 0 to delay, then moves to alphaTo at delay + time. For
		/// example, delay 0.5 and time 1 reach the target at 1.5 s. Only alpha is written; the red,
		/// green and blue values of each material are kept.
		/// </summary>
		public static void Fade(this GameObject root, float alphaFrom, float alphaTo, float delay, float time)
		{
			var coroutine = XCoroutine.Function(XCoroutine.Create(), () =>
				root.transform.GetAllComponents<Material>()
			);

			var spline = new XInterpolatorSpline();
			spline.Add(XMath.Zero, 		alphaFrom);
			spline.Add(delay, 			alphaFrom);
			spline.Add(delay + time, 	alphaTo);

			XCoroutine.Invoke(
				XCoroutine.Interpolate(coroutine, spline, (materials, interpolation) => {
					foreach (var material in materials) {
						material.color = new Color(material.color.r, material.color.g, material.color.b, interpolation);
					}
				})
			);
		}

		public static float SetAnimatorTriggerOffset(this GameObject root, int hashName, float offset)
		{
			// Every action is appended after this initial delay, so nothing fires before offset
			// seconds have passed.
			var coroutine = XCoroutine.Delay(XCoroutine.Create(), offset);

			// animSummary = animMaxLength + offset
			float animSummary = root.transform
					.GetAllComponents<Animator>()
					.Select((a) => {
						// Actions are scheduled as a side effect of Select, so they exist only
						// because Max enumerates the sequence. No delay is added between them, so
						// all triggers fire together. Max throws on an empty sequence, so at least
						// one Animator must be under root.
						XCoroutine.Action(coroutine, () => a.SetTrigger(hashName));
						return MaxAnimationLength(a);
					})
					.Max()
				+ offset;

			XCoroutine.Invoke(coroutine);

			return animSummary;
		}

		public static float SetAnimatorTriggerOffset(this GameObject root, int hashName, float interval, float offset)
		{
			// The sign of interval is passed to Reverse to choose the order; only its magnitude is
			// used as a delay.
			var coroutine = XCoroutine.Delay(XCoroutine.Create(), offset);

			// animSummary = (animMaxLength*1.5f + interval*i) + offset
			float animSummary = root.transform
					.GetAllComponents<Animator>()
					.Reverse(interval < 0)
					.Where((a) => a.HasParameter(hashName))
					.Select((a, i) => {
						// A delay of |interval| follows each action, so the i-th animator fires
						// i·|interval| after offset. With interval 0.2, offset 1 and three 2 s
						// animators, the triggers fire at 1, 1.2 and 1.4, and the result is max(3,
						// 3.2, 3.4) + 1 = 4.4.
						XCoroutine.Delay(
							XCoroutine.Action(coroutine, () => a.SetTrigger(hashName)), Mathf.Abs(interval)
						);
						// i counts only the animators that passed the HasParameter filter.
						return MaxAnimationLength(a) * 1.5f + Mathf.Abs(interval) * i;
					})
					.Max() + offset;

			XCoroutine.Invoke(coroutine);

			return animSummary;
		}

		public static float SetAnimatorTriggerOffset(this GameObject root, int hashName, float delayMin, float delayMax, float offset)
		{
			var coroutine = XCoroutine.Delay(XCoroutine.Create(), offset);

			// animSummary = (animMaxLength*1.5f + delayRnd*i) + offset
			float animSummary = root.transform
					.GetAllComponents<Animator>()
					.Where((a) => a.HasParameter(hashName))
					.Select((a, i) => {
						// A new random delay is drawn for each animator and placed after that
						// animator's action.
						float delayRnd = UnityEngine.Random.Range(delayMin, delayMax);
						XCoroutine.Delay(
							XCoroutine.Action(coroutine, () => a.SetTrigger(hashName)), Mathf.Abs(delayRnd)
						);
						return MaxAnimationLength(a) * 1.5f + Mathf.Abs(delayRnd) * i;
					})
					.Max() + offset;

			XCoroutine.Invoke(coroutine);

			return animSummary;
		}

		public static float SetAnimatorParameterOffset(this GameObject root, int hashName, object value, float offset)
		{
			// Same scheduling as the single-offset trigger overload: there is no HasParameter
			// filter and all setters run together after offset.
			var coroutine = XCoroutine.Delay(XCoroutine.Create(), offset);

			float animSummary = root.transform
					.GetAllComponents<Animator>()
					.Select((a) => {
						XCoroutine.Action(coroutine, () => {
							// The runtime type of value picks the setter. A value that is not a
							// bool, float or int (for example a boxed double) changes no
							// parameter.
							if (value is bool) {
								a.SetBool(hashName, (bool)value);
							}
							else if (value is float) {
								a.SetFloat(hashName, (float)value);
							}
							else if (value is int) {
								a.SetInteger(hashName, (int)value);
							}
						});

						return MaxAnimationLength(a) * 1.5f;
					})
					.Max() + offset;

			XCoroutine.Invoke(coroutine);

			return animSummary;
		}
		public static float SetAnimatorParameterOffset(this GameObject root, int hashName, object value, float interval, float offset)
		{
			var coroutine = XCoroutine.Delay(XCoroutine.Create(), offset);

			float animSummary = root.transform
					.GetAllComponents<Animator>()
					.Reverse(interval < 0)
					.Where((a) => a.HasParameter(hashName))
					.Select((a, i) => {
						// Like the interval trigger overload, each setter is followed by a delay
						// of |interval|, with the order chosen by the sign of interval.
						XCoroutine.Delay(XCoroutine.Action(coroutine, () => {
								if (value is bool) {
									a.SetBool(hashName, (bool)value);
								}
								else if (value is float) {
									a.SetFloat(hashName, (float)value);
								}
								else if (value is int) {
									a.SetInteger(hashName, (int)value);
								}
							}), Mathf.Abs(interval)
						);

						return MaxAnimationLength(a) * 1.5f + Mathf.Abs(interval) * i;
					})
					.Max() + offset;

			XCoroutine.Invoke(coroutine);

			return animSummary;
		}
		public static float SetAnimatorParameterOffset(this GameObject root, int hashName, object value, float delayMin, float delayMax, float offset)
		{
			var coroutine = XCoroutine.Delay(XCoroutine.Create(), offset);

			float animSummary = root.transform
					.GetAllComponents<Animator>()
					.Where((a) => a.HasParameter(hashName))
					.Select((a, i) => {
						float delayRnd = UnityEngine.Random.Range(delayMin, delayMax);
						// Each setter is followed by its own random delay drawn from delayMin to
						// delayMax.
						XCoroutine.Delay(XCoroutine.Action(coroutine, () => {
								if (value is bool) {
									a.SetBool(hashName, (bool)value);
								}
								else if (value is float) {
									a.SetFloat(hashName, (float)value);
								}
								else if (value is int) {
									a.SetInteger(hashName, (int)value);
								}
							}), Mathf.Abs(delayRnd)
						);

						return MaxAnimationLength(a) * 1.5f + Mathf.Abs(delayRnd) * i;
					})
					.Max() + offset;

			XCoroutine.Invoke(coroutine);

			return animSummary;
		}

		/// <summary>
		/// Wrappers that pass an offset of zero to the matching Offset overload.
		/// </summary>
		public static float SetAnimatorTrigger(this GameObject root, int hashName)
		{
			return root.SetAnimatorTriggerOffset(hashName, XMath.Zero);
		}
		public static float SetAnimatorTrigger(this GameObject root, int hashName, float interval)
		{
			return root.SetAnimatorTriggerOffset(hashName, interval, XMath.Zero);
		}
		public static float SetAnimatorTrigger(this GameObject root, int hashName, float delayMin, float delayMax)
		{
			return root.SetAnimatorTriggerOffset(hashName, delayMin, delayMax, XMath.Zero);
		}

		/// <summary>
		/// Wrappers that pass an offset of zero to the matching parameter Offset overload.
		/// </summary>
		public static float SetAnimatorParameter(this GameObject root, int hashName, object value)
		{
			return root.SetAnimatorParameterOffset(hashName, value, XMath.Zero);
		}
		public static float SetAnimatorParameter(this GameObject root, int hashName, object value, float interval)
		{
			return root.SetAnimatorParameterOffset(hashName, value, interval, XMath.Zero);
		}
		public static float SetAnimatorParameter(this GameObject root, int hashName, object value, float delayMin, float delayMax)
		{
			return root.SetAnimatorParameterOffset(hashName, value, delayMin, delayMax, XMath.Zero);
		}

		/// <summary>
		/// A linear scan that compares nameHash against each declared parameter of the controller.
		/// </summary>
		public static bool HasParameter(this Animator animator, int nameHash)
		{
			foreach (var it in animator.parameters) {
				if (it.nameHash == nameHash) {
					return true;
				}
			}

			return false;
		}

		public static float MaxAnimationLength(this Animator animator)
		{
			// A null animator contributes zero to the estimate.
			if (animator == null) {
				return XMath.Zero;
			}

			if (animator.runtimeAnimatorController == null) {
				XLog.OutError("[CORE] XGameObject.MaxAnimationLength() - " +
					"Animator Controller is not set on the GameObject with name '{0}'!", animator.gameObject.name
				);
			}

			// Takes the longest length among all clips referenced by the controller.
			float maxLength = animator.runtimeAnimatorController.animationClips
				.Select((a) => a.length)
				.Max();

			float maxLengthMin = float.MaxValue;
			XLog.OutError("[CORE] XGameObject.MaxAnimationLength(..) - computed incorrectly because of the Unity version!");

			return maxLength / maxLengthMin;
		}
	#endregion
	#endregion
	#endregion
	}
#endregion
}
