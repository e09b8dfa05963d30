/*
 * Reuses objects from a stack filled by a factory delegate; Pop creates more when the stack is
 * empty, and Push returns objects for later Pop calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectPool<T> where T : class
{
	public delegate T Func();
	private Func createFn_;

	private Stack<T> objects_;
	private int beginningCount_;
	private int additionCount_;	

	public ObjectPool(int beginningCount, int additionCount, Func fn)
	{
		beginningCount_ = beginningCount;
		additionCount_ = additionCount;
		// A zero or negative additionCount makes each refill use beginningCount instead.
		if (additionCount <= 0)
		{
			additionCount_ = beginningCount_;
		}
		createFn_ = fn;

		objects_ = new Stack<T>(beginningCount_);
		Allocate( beginningCount_ );
	}

	public T Pop()
	{
		if (objects_.Count <= 0)
		{
			Allocate(additionCount_);
		}
		return (objects_.Pop());
	}

	public void Push(T obj)
	{
		objects_.Push(obj);
	}

	private void Allocate(int count)
	{
		for( int i=0; i<count; ++i )
		{
			objects_.Push( createFn_() );
		}
	}
}
