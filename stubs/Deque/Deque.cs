// Stands in for the Deque<T> collection plug-in used by AIController; replacement: a double-ended queue over a ring buffer.
using System;

public class Deque<T>
{
	T[] items_ = new T[8];
	int head_;
	int count_;

	public int Count { get { return count_; } }

	public T this[int index]
	{
		get
		{
			if (index < 0 || index >= count_)
				throw new ArgumentOutOfRangeException("index");
			return items_[(head_ + index) % items_.Length];
		}
	}

	// Adds to the back.
	public void Add(T item)
	{
		if (count_ == items_.Length) {
			T[] grown = new T[items_.Length * 2];
			for (int i = 0; i < count_; i++)
				grown[i] = items_[(head_ + i) % items_.Length];
			items_ = grown;
			head_ = 0;
		}
		items_[(head_ + count_) % items_.Length] = item;
		count_++;
	}

	public T RemoveFront()
	{
		if (count_ == 0)
			throw new InvalidOperationException("The deque is empty.");
		T item = items_[head_];
		items_[head_] = default(T);
		head_ = (head_ + 1) % items_.Length;
		count_--;
		return item;
	}
}
