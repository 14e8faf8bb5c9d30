// Stand-in for UniRx: reactive properties, subjects and the operators the game calls, handed on to System.Reactive in engine time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using UnityEngine;
using UnityEngine.EventSystems;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	public struct Unit
	{
		public static readonly Unit Default;
	}

	public class Subject<T> : IObserver<T>, IObservable<T>
	{
		readonly System.Reactive.Subjects.Subject<T> subject = new System.Reactive.Subjects.Subject<T>();
		public void OnNext(T value) => subject.OnNext(value);
		public void OnError(Exception error) => subject.OnError(error);
		public void OnCompleted() => subject.OnCompleted();
		public IDisposable Subscribe(IObserver<T> observer) => subject.Subscribe(observer);
	}

	/// <summary>A subscriber gets the current value first; setting an equal value notifies nobody.</summary>
	[Serializable]
	public class ReactiveProperty<T> : IObservable<T>
	{
		[SerializeField] T value;
		readonly Subject<T> changed = new Subject<T>();

		public ReactiveProperty() { }
		public ReactiveProperty(T initialValue) { value = initialValue; }

		public T Value
		{
			get => value;
			set
			{
				if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
				this.value = value;
				changed.OnNext(value);
			}
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			observer.OnNext(value);
			return changed.Subscribe(observer);
		}
	}

	[Serializable] public class BoolReactiveProperty : ReactiveProperty<bool> { public BoolReactiveProperty() { } public BoolReactiveProperty(bool initialValue) : base(initialValue) { } }
	/// <summary>
	/// Has only the empty constructor, unlike UniRx, whose IntReactiveProperty also takes an
	/// initial value.
	/// </summary>
	[Serializable] public class IntReactiveProperty : ReactiveProperty<int> { }
	/// <summary>
	/// Likewise lacks the constructor taking an initial value that UniRx's StringReactiveProperty
	/// has.
	/// </summary>
	[Serializable] public class StringReactiveProperty : ReactiveProperty<string> { }

	public class CompositeDisposable : IDisposable
	{
		readonly List<IDisposable> items = new List<IDisposable>();
		bool disposed;

		public void Add(IDisposable item)
		{
			if (disposed) item.Dispose(); else items.Add(item);
		}

		public void Clear()
		{
			var old = items.ToList();
			items.Clear();
			old.ForEach(d => d.Dispose());
		}

		public void Dispose()
		{
			disposed = true;
			Clear();
		}
	}

	public static class Observable
	{
		static HistoricalScheduler clock = new HistoricalScheduler();
		static readonly Subject<long> update = new Subject<long>();
		static long frame;

		internal static void Reset() => clock = new HistoricalScheduler();

		internal static void Tick(double time)
		{
			clock.AdvanceTo(DateTimeOffset.MinValue + TimeSpan.FromTicks((long)Math.Round(time * TimeSpan.TicksPerSecond)));
			update.OnNext(frame++);
		}

		public static IObservable<long> Timer(TimeSpan dueTime) => Rx.Timer(dueTime, clock);
		public static IObservable<long> Interval(TimeSpan period) => Rx.Interval(period, clock);
		public static IObservable<long> EveryUpdate() => update;

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => System.ObservableExtensions.Subscribe(source, onNext);
		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);
		public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector) => Rx.Select(source, selector);
		public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Rx.Take(source, count);
		public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.TakeWhile(source, predicate);
		public static IObservable<T> StartWith<T>(this IObservable<T> source, T value) => Rx.StartWith(source, value);
		public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) => Rx.Delay(source, dueTime, clock);

		public static IObservable<T> DoOnSubscribe<T>(this IObservable<T> source, Action onSubscribe) =>
			Rx.Defer(() => { onSubscribe(); return source; });

		public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, Component component) => source.TakeUntilDisable(component.gameObject);
		public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, GameObject gameObject) => Rx.TakeUntil(source, gameObject.onDisable);

		/// <summary>The value now, then each frame in which it has changed.</summary>
		public static IObservable<R> ObserveEveryValueChanged<T, R>(this T source, Func<T, R> property) where T : class =>
			Rx.Defer(() => Rx.DistinctUntilChanged(Rx.StartWith(Rx.Select(update, _ => property(source)), property(source))));

		public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
		{
			container.Add(disposable);
			return disposable;
		}

		/// <summary>Disposed when the component's GameObject is destroyed.</summary>
		public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
		{
			if (component) component.gameObject.disposeOnDestroy.Add(disposable); else disposable.Dispose();
			return disposable;
		}

		public static IObservable<Unit> OnClickAsObservable(this UnityEngine.UI.Button button) => Rx.Create<Unit>(o =>
		{
			Action raise = () => o.OnNext(Unit.Default);
			button.onClick.AddListener(raise);
			return () => button.onClick.RemoveListener(raise);
		});
	}
}

namespace UniRx.Triggers
{
	/// <summary>Hands the pointer events that reach its GameObject on to subscribers.</summary>
	public class ObservablePointerTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
	{
		internal readonly Subject<PointerEventData> down = new Subject<PointerEventData>(), up = new Subject<PointerEventData>(), click = new Subject<PointerEventData>();
		public void OnPointerDown(PointerEventData e) => down.OnNext(e);
		public void OnPointerUp(PointerEventData e) => up.OnNext(e);
		public void OnPointerClick(PointerEventData e) => click.OnNext(e);
	}

	public static class ObservableTriggerExtensions
	{
		/// <summary>
		/// One combined component serves down, up and click here, where UniRx adds a separate
		/// trigger component for each event.
		/// </summary>
		static ObservablePointerTrigger Trigger(Component c) => c.GetComponent<ObservablePointerTrigger>() ?? c.gameObject.AddComponent<ObservablePointerTrigger>();
		public static IObservable<PointerEventData> OnPointerDownAsObservable(this Component c) => Trigger(c).down;
		public static IObservable<PointerEventData> OnPointerUpAsObservable(this Component c) => Trigger(c).up;
		public static IObservable<PointerEventData> OnPointerClickAsObservable(this Component c) => Trigger(c).click;
	}
}

namespace UniRx.Diagnostics
{
	static class Nothing { }
}
