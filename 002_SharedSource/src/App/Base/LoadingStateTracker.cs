using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;

namespace Shared.Source.App.Base
{
	/// <summary>
	/// Counts the requests in flight: each start calls Increment and each end Decrement, and
	/// loading is on while there have been more starts than ends. IsLoadingObservable replays
	/// the current state and emits only changes.
	/// </summary>
	public class LoadingStateTracker
	{
		private int _count;
		private readonly BehaviorSubject<bool> _isLoading = new BehaviorSubject<bool>(false);

		public IObservable<bool> IsLoadingObservable => _isLoading.DistinctUntilChanged();

		public bool IsLoading => Volatile.Read(ref _count) > 0;

		public void Increment()
		{
			_isLoading.OnNext(Interlocked.Increment(ref _count) > 0);
		}

		public void Decrement()
		{
			_isLoading.OnNext(Interlocked.Decrement(ref _count) > 0);
		}
	}
}
