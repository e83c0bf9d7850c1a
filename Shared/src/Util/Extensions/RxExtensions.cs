using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;

namespace Shared.Source.Util.Extensions
{
	public static class RxExtensions
	{
		/// <summary>
		/// Subscribes with onNext only; an error of the source is logged instead of thrown.
		/// </summary>
		public static IDisposable SafeSubscribe<T>(this IObservable<T> source, Action<T> onNext)
		{
			return source.Subscribe(onNext, ex => LocalLogger.Log(nameof(RxExtensions), nameof(SafeSubscribe), "OnError", ex.ToString()));
		}

		/// <summary>
		/// Delivers the values on the synchronization context of the calling thread (the main
		/// thread when called from the UI); without a context the values arrive where they are
		/// produced.
		/// </summary>
		public static IObservable<T> ObserveOnCurrentThread<T>(this IObservable<T> source)
		{
			var context = SynchronizationContext.Current;
			return context == null ? source : source.ObserveOn(context);
		}

		public static IObservable<T> FilterNonNull<T>(this IObservable<T?> source) where T : class
		{
			return source.Where(it => it != null).Select(it => it!);
		}

		public static IObservable<T> FilterNonNull<T>(this IObservable<T?> source) where T : struct
		{
			return source.Where(it => it.HasValue).Select(it => it!.Value);
		}

		/// <summary>
		/// Applies a whole-stream operator, so a composed chain can be kept in one method.
		/// </summary>
		public static IObservable<R> Transform<T, R>(this IObservable<T> source, Func<IObservable<T>, IObservable<R>> transform)
		{
			return transform(source);
		}

		/// <summary>
		/// Runs action on every value as it passes and forwards the value unchanged.
		/// </summary>
		public static IObservable<T> Also<T>(this IObservable<T> source, Action<T> action)
		{
			return source.Do(action);
		}

		public static void OnNext(this IObserver<Unit> observer)
		{
			observer.OnNext(Unit.Default);
		}

		/// <summary>
		/// For signals whose value means nothing; Unit.Default is sent.
		/// </summary>
		public static void OnNext(this IObserver<object> observer)
		{
			observer.OnNext(Unit.Default);
		}

		public static void AddToCompositeDisposable(this IDisposable disposable, CompositeDisposable compositeDisposable)
		{
			compositeDisposable.Add(disposable);
		}
	}
}
