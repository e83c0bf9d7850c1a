using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;

namespace Shared.Source.App.Base
{
	/// <summary>
	/// Counts the requests in flight: each start calls Increment and each end Decrement, and
	/// loading is on while there have been more starts than ends. An end with nothing in flight
	/// (a load ended twice) is ignored, so the next start turns loading on again.
	/// IsLoadingObservable replays the current state and emits only changes.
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
			int count;
			do
			{
				count = Volatile.Read(ref _count);
			}
			while (count > 0 && Interlocked.CompareExchange(ref _count, count - 1, count) != count);
			_isLoading.OnNext(count > 1);
		}
	}
}
