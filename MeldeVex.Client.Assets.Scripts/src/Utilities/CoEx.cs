/*
 * Provides coroutine and callback helpers: running several coroutines and waiting for all of them
 * or the first, turning callback-style actions into waits, timed and frame-based waits that a
 * polled predicate can cut short, and grouping many completion callbacks into one. The global
 * using static makes these members callable without qualification across the project. Waits run as
 * coroutines on the MonoBehaviour passed in, or on Instance, a lazily created host that persists
 * across scene loads. CallbackCollector offers the same grouping as an object: callbacks are added
 * one by one, then SetReady or Co_SetReady registers what happens once every added callback has
 * been called.
 */
global using static MeldeVex.Client.Assets.Scripts.Utilities.CoEx;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Managers;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
	public static class CoEx
	{
		/// <summary>
		/// Counts handed-out callbacks; each wrapper lowers PendingCallbacks when called, and the
		/// completion set by SetReady runs whenever the count reaches zero. Add every callback
		/// before SetReady, because SetReady fires at once if the count is already zero, and the
		/// completion stays set after it runs.
		/// </summary>
		public class CallbackCollector
		{
			private int PendingCallbacks { get; set; }
			private Action FinishedAllCallbacks { get; set; }
			/// <summary>
			/// Holds the last non-null error reported through a network callback: errors A then
			/// null leave A, while A then B leave B.
			/// </summary>
			private Error Error { get; set; }

			public Action AddCallback(Action callback = null)
			{
				// The count rises when the wrapper is created, not when it is called; the inner
				// callback may be null and runs before the count drops.
				PendingCallbacks++;

				return () =>
				{
					callback.SafeCall();
					OnCallback(null);
				};
			}

			public Action<T> AddCallback<T>(Action<T> callback = null)
			{
				PendingCallbacks++;

				return (t) =>
				{
					callback.SafeCall(t);
					OnCallback(null);
				};
			}

			public Action<T, U> AddCallback<T, U>(Action<T, U> callback = null)
			{
				PendingCallbacks++;

				return (t, u) =>
				{
					callback.SafeCall(t, u);
					OnCallback(null);
				};
			}

			/// <summary>
			/// Network variants also pass the reported error to OnCallback so
			/// SetReady(Action&lt;Error&gt;) can hand it on.
			/// </summary>
			public Action<Error> AddNetworkCallback(Action<Error> callback = null)
			{
				PendingCallbacks++;

				return (error) =>
				{
					callback.SafeCall(error);
					OnCallback(error);
				};
			}

			public Action<T, Error> AddNetworkCallback<T>(Action<T, Error> callback = null)
			{
				PendingCallbacks++;

				return (t, error) =>
				{
					callback.SafeCall(t, error);
					OnCallback(error);
				};
			}
			

			private void OnCallback(Error error)
			{
				PendingCallbacks--;

				if (error != null)
				{
					Error = error;
				}

				CheckCallbacks();
			}

			/// <summary>
			/// Returns false once the completion has run, which ends the Co_SetReady loop; with no
			/// completion set it keeps returning true.
			/// </summary>
			private bool CheckCallbacks()
			{
				WoFDebug.Assert(PendingCallbacks >= 0, "Got more callbacks than were added");

				if (FinishedAllCallbacks != null &&
				    PendingCallbacks == 0)
				{
					FinishedAllCallbacks();

					// remove ourself from the run loop.
					return false;
				}

				return true;
			}

			public void SetReady(Action<Error> onComplete)
			{
				if (onComplete == null)
				{
					throw new ArgumentNullException("onComplete");
				}
				// Error is read when the completion fires, so errors that arrive after this call
				// are still delivered.
				SetReady(() => onComplete(Error));
			}
			public void SetReady(Action onComplete)
			{
				if (onComplete == null)
				{
					throw new ArgumentNullException("onComplete");
				}

				if (FinishedAllCallbacks != null)
				{
					throw new InvalidOperationException("FinishedAllCallbacks is already set");
				}

				FinishedAllCallbacks = onComplete;
				CheckCallbacks();
			}

			public IEnumerator Co_SetReady()
			{
				// Replaces any completion with a no-op and polls once per frame until the count
				// reaches zero. A completion from an earlier SetReady is overwritten, and a later
				// SetReady throws because one is already set.
				FinishedAllCallbacks = () => { };
				while (CheckCallbacks())
				{
					yield return null;
				}
			}
		}

		private class CoExHost : MonoBehaviour
		{
		}

		private static MonoBehaviour _instance;

		public static MonoBehaviour Instance
		{
			get { return _instance ?? CreateInstance(); }
		}

		private static MonoBehaviour CreateInstance()
		{
			// The empty private CoExHost gives coroutines a host that belongs to no caller, and
			// DontDestroyOnLoad keeps it through scene loads.
			_instance = new GameObject("CoEx").AddComponent<CoExHost>();

			UnityEngine.Object.DontDestroyOnLoad(_instance);
			return _instance;
		}

		// -- StartCoroutine_(all/any) --

		public static Coroutine StartCoroutine_All(this MonoBehaviour mono, params IEnumerator[] coroutines)
		{
			return mono.StartCoroutine(Co_YieldAll(mono, coroutines));
		}

		public static Coroutine StartCoroutine_All(this MonoBehaviour mono, IEnumerator onComplete,
			params IEnumerator[] coroutines)
		{
			return mono.StartCoroutine(Co_YieldAll(mono, onComplete, coroutines));
		}

		// -- Co_(all/any) --

		public static IEnumerator Co_YieldAll(MonoBehaviour mono, IEnumerator onComplete, params IEnumerator[] coroutines)
		{
			yield return mono.StartCoroutine(Co_YieldAll(mono, coroutines));
			// onComplete is started but not awaited, so this coroutine can end while onComplete is
			// still running.
			mono.StartCoroutine(onComplete);
		}

		public static IEnumerator Co_YieldAll(MonoBehaviour mono, params IEnumerator[] coroutines)
		{
			// All coroutines start before any is awaited, so they run concurrently and the wait
			// matches the slowest one: with runs of 2s and 1s the loop ends after about 2s.
			var startedCoroutines = new Coroutine[coroutines.Length];

			for (int i = 0; i < coroutines.Length; i++)
			{
				startedCoroutines[i] = mono.StartCoroutine(coroutines[i]);
			}

			foreach (var coroutine in startedCoroutines)
			{
				yield return coroutine;
			}
		}

		/// <summary>
		/// For coroutines that are already running; yields on each in order.
		/// </summary>
		public static IEnumerator Co_YieldAll(params Coroutine[] coroutines)
		{
			foreach (var coroutine in coroutines)
			{
				yield return coroutine;
			}
		}

		public static IEnumerator Co_YieldAny(MonoBehaviour mono, params IEnumerator[] coroutines)
		{
			// The first coroutine to finish clears the shared flag and ends the wait; the others
			// keep running on mono.
			bool waiting = true;
			foreach (var i in coroutines)
			{
				StartCoroutine(mono, i, () => waiting = false);
			}
			while (waiting)
			{
				yield return null;
			}
		}

		// -- StartCoroutine(with/callback) --

		public static Coroutine StartCoroutine(this MonoBehaviour mono, IEnumerator coroutine, Action onComplete)
		{
			return mono.StartCoroutine(Co_CallbackHelper(mono, coroutine, onComplete));
		}

		public static Coroutine StartCoroutine(this MonoBehaviour mono, Action onComplete,
			params IEnumerator[] coroutines)
		{
			// onComplete runs only after every coroutine in the set has finished.
			return StartCoroutine(mono, Co_YieldAll(mono, coroutines), onComplete);
		}

		// -- Co_(with/callback) --

		public static IEnumerator Co_CallbackHelper(MonoBehaviour mono, IEnumerator co, Action onComplete)
		{
			yield return mono.StartCoroutine(co);
			// onComplete is invoked directly, so it must not be null.
			onComplete();
		}

		public static IEnumerator Co_YieldForCallbacks(params Action<Action>[] actions)
		{
			bool waiting = true;
			// With no actions SingularCallback calls back at once, so the loop below never yields.
			SingularCallback(() => waiting = false, actions);

			while (waiting)
			{
				yield return null;
			}
		}

		// -- Skippable --

		public static Coroutine SkippableYieldForCallback(this MonoBehaviour mono, Action<Action> action, Func<bool> onUpdate)
		{
			return mono.StartCoroutine(Co_SkippableYieldForCallback(action, onUpdate));
		}

		public static IEnumerator Co_SkippableYieldForCallback(Action<Action> action, Func<bool> onUpdate)
		{
			bool waiting = true;

			// The action may call its done callback synchronously, in which case no frame is
			// waited.
			action(() => waiting = false);

			// onUpdate is polled once per frame; returning false stops the wait early, but the
			// action itself carries on.
			while(waiting && onUpdate())
			{
				yield return null;
			}
		}		

		public static Coroutine SkippableYieldForCallback<T>(this MonoBehaviour mono, Action<T, Action> action, T argument, Func<bool> onUpdate)
		{
			return mono.StartCoroutine(Co_SkippableYieldForCallback(action, argument, onUpdate));
		}

		public static IEnumerator Co_SkippableYieldForCallback<T>(Action<T, Action> action, T argument, Func<bool> onUpdate)
		{
			bool waiting = true;

			action(argument, () => waiting = false);

			while(waiting && onUpdate())
			{
				yield return null;
			}
		}

		public static Coroutine SkippableYieldForCallback<T, U>(this MonoBehaviour mono, Action<T, U, Action> action, T argument, U argument2, Func<bool> onUpdate)
		{
			return mono.StartCoroutine(Co_SkippableYieldForCallback(action, argument, argument2, onUpdate));
		}

		public static IEnumerator Co_SkippableYieldForCallback<T, U>(Action<T, U, Action> action, T argument, U argument2, Func<bool> onUpdate)
		{
			bool waiting = true;

			action(argument, argument2, () => waiting = false);

			while(waiting && onUpdate())
			{
				yield return null;
			}
		}

		public static Coroutine SkippableYieldForCallback<T, U, V>(this MonoBehaviour mono, Action<T, U, V, Action> action, T argument, U argument2, V argument3, Func<bool> onUpdate)
		{
			return mono.StartCoroutine(Co_SkippableYieldForCallback(action, argument, argument2, argument3, onUpdate));
		}

		public static IEnumerator Co_SkippableYieldForCallback<T, U, V>(Action<T, U, V, Action> action, T argument, U argument2, V argument3, Func<bool> onUpdate)
		{
			bool waiting = true;

			action(argument, argument2, argument3, () => waiting = false);

			while(waiting && onUpdate())
			{
				yield return null;
			}
		}

		// -- YieldForCallback --

		public static Coroutine YieldForCallback(this MonoBehaviour mono, Action<Action> action)
		{
			return mono.StartCoroutine(Co_YieldForCallback(action));
		}

		public static IEnumerator Co_YieldForCallback(Action<Action> action)
		{
			bool waiting = true;

			// If the action never calls the done callback, this waits for as long as its host
			// runs.
			action(() => waiting = false);

			while (waiting)
			{
				yield return null;
			}
		}

		public static Coroutine YieldForCallback<T>(this MonoBehaviour mono, Action<T, Action> action, T argument)
		{
			return mono.StartCoroutine(Co_YieldForCallback(action, argument));
		}

		public static IEnumerator Co_YieldForCallback<T>(Action<T, Action> action, T argument)
		{
			bool waiting = true;

			action(argument, () => waiting = false);

			while (waiting)
			{
				yield return null;
			}
		}

		public static Coroutine YieldForCallback<T, U>(this MonoBehaviour mono, Action<T, U, Action> action, T argument, U argument2)
		{
			return mono.StartCoroutine(Co_YieldForCallback(action, argument, argument2));
		}

		public static IEnumerator Co_YieldForCallback<T, U>(Action<T, U, Action> action, T argument, U argument2)
		{
			bool waiting = true;

			action(argument, argument2, () => waiting = false);

			while (waiting)
			{
				yield return null;
			}
		}

		public static Coroutine YieldForCallback<T, U, V>(this MonoBehaviour mono, Action<T, U, V, Action> action, T argument, U argument2, V argument3)
		{
			return mono.StartCoroutine(Co_YieldForCallback(action, argument, argument2, argument3));
		}

		public static IEnumerator Co_YieldForCallback<T, U, V>(Action<T, U, V, Action> action, T argument, U argument2, V argument3)
		{
			bool waiting = true;

			action(argument, argument2, argument3, () => waiting = false);

			while (waiting)
			{
				yield return null;
			}
		}

		// -- ... --

		public static IEnumerator Co_WaitForSeconds(float time)
		{
			yield return new WaitForSeconds(time);
		}
		
		public static IEnumerator Co_SkippableWaitForSeconds(float time, Func<bool> onUpdate)
		{
			var elapsedTime = 0.0f;
			// Elapsed time counts the frame the wait starts in, and the loop runs while it is at
			// most time, so time 0 still takes one pass; onUpdate returning false ends the wait at
			// once.
			while( elapsedTime <= time )
			{
				elapsedTime += Time.deltaTime;

				if(onUpdate())
				{
					yield return null;	
				}
				else
				{
					break;
				}
			}
		}

		/// <summary>
		/// Returns an IEnumerator, so it takes effect only when yielded from a coroutine.
		/// </summary>
		public static IEnumerator SkippableWaitForSeconds(this MonoBehaviour mono, float time, Func<bool> onUpdate)
		{
			yield return mono.StartCoroutine(Co_SkippableWaitForSeconds(time, onUpdate));
		}
		
		public static IEnumerator Co_WaitForFrames(int frames)
		{
			// Yields once per frame: 3 waits three frames, while 0 or a negative count ends at
			// once.
			while (frames > 0)
			{
				yield return null;
				--frames;
			}
		}

		public static IEnumerator Co_WaitForEndOfFrame()
		{
			yield return new WaitForEndOfFrame();
		}

		public static IEnumerator Co_ImpatientYield(MonoBehaviour mono, IEnumerator co, float maxWaitTime)
		{
			// Races co against a timer; if the timer wins, co keeps running on mono.
			yield return mono.StartCoroutine(Co_YieldAny(mono, co, Co_WaitForSeconds(maxWaitTime)));
		}

		public static IEnumerator Co_DoWhile(Func<bool> condition, Action action)
		{
			// The condition is checked before each call, so the action runs zero times if it
			// starts false and otherwise once per frame.
			while (condition())
			{
				action();
				yield return null;
			}
		}

		/// <summary>
		/// Takes a collection of callback lambdas to anonymous functions and groups them into calling a single callback
		/// when all the callbacks are done.
		/// </summary>
		public static void SingularCallback(Action callBack, ICollection<Action<Action>> actions)
		{
			SingularCallbackHelper(callBack, actions.Count, actions);
		}

		/// <summary>
		/// Takes a collection of callback lambdas to anonymous functions and groups them into calling a single callback
		/// when all the callbacks are done.
		/// </summary>
		public static void SingularCallback(Action callBack, params Action<Action>[] actions)
		{
			SingularCallbackHelper(callBack, actions.Length, actions);
		}

		/// <summary>
		/// Concentrates a list of callback lambdas into a single callback.
		/// </summary>
		private static void SingularCallbackHelper(Action callBack, int amount,
			IEnumerable<Action<Action>> actions)
		{
			// With nothing to wait for, the callback fires at once; a null callBack is skipped
			// here and in the countdown below.
			if (amount == 0)
			{
				callBack.SafeCall();
			}
			// Each action gets a done callback that counts down, so with three actions callBack
			// fires on the third call, whatever their order.
			int remaining = amount;
			foreach (var action in actions)
			{
				action(() =>
				{
					remaining--;
					if (remaining == 0 && callBack != null)
					{
						callBack();
					}
				});
			}
		}

		/// <summary>
		/// Waits until some seconds have elapsed at which point the callback is called.
		/// The wait runs on mono, so disabling or destroying it cancels the callback; pass Instance to outlive the caller.
		/// </summary>
		public static void WaitAndCallback(this MonoBehaviour mono, float waitTime, Action callBack)
		{
			mono.StartCoroutine(Co_WaitForSeconds(waitTime), callBack);
		}

		/// <summary>
		/// Waits until some frames have elapsed at which point the callback is called.
		/// The wait runs on mono, so disabling or destroying it cancels the callback; pass Instance to outlive the caller.
		/// </summary>
		public static void WaitAndCallback(this MonoBehaviour mono, int frames, Action callBack)
		{
			mono.StartCoroutine(Co_WaitForFrames(frames), callBack);
		}

		/// <summary>
		/// Waits until the end of the current frames rendering.
		/// </summary>
		public static void CallbackAtEndOfFrame(this MonoBehaviour mono, Action callBack)
		{
			mono.StartCoroutine(Co_WaitForEndOfFrame(), callBack);
		}

		/// <summary>
		/// Like WaitAndCallback but waits for multiple callbacks. If maxWaitTime elapses first, execution contunes.
		/// </summary>
		public static void ImpatientCallback(this MonoBehaviour mono, float maxWaitTime, Action callBack,
			params Action<Action>[] actions)
		{
			// callBack runs after every action reports done or after maxWaitTime, whichever comes
			// first; the actions are not cancelled when the timer wins.
			mono.StartCoroutine(
				Co_ImpatientYield(mono, Co_YieldForCallbacks(actions), maxWaitTime), callBack);
		}

		/// <summary>
		/// Runs the closure at the end of the next frame, through GameManager's end-of-frame queue.
		/// </summary>
		public static void DeferToEndOfNextFrame(GameManager.DeferToEndOfFrameClosure closure)
		{
			GameManager.Instance.DeferToEndOfNextFrame(closure);
		}

		/// <summary>
		/// *Conditional* (C-style ternary)
		/// </summary>
		public static T Conditional<T>(bool cond, T a, T b)
		{
			// The caller evaluates both a and b before the call, unlike an inline ?: expression.
			return cond ? a : b;
		}

		public static void SafeCall(this Action action)
		{
			// Null delegates are skipped, which lets optional callbacks default to null.
			if (action != null)
			{
				action();
			}
		}

		public static void SafeCall<T>(this Action<T> action, T arg1)
		{
			if (action != null)
			{
				action(arg1);
			}
		}

		public static void SafeCall<T, U>(this Action<T, U> action, T arg1, U arg2)
		{
			if (action != null)
			{
				action(arg1, arg2);
			}
		}

		public static void SafeCall<T, U, V>(this Action<T, U, V> action, T arg1, U arg2, V arg3)
		{
			if (action != null)
			{
				action(arg1, arg2, arg3);
			}
		}
	}
}
