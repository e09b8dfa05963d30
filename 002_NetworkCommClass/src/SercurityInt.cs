// The game's missing SercurityInt, rewritten from its callers: a replacement.

/// <summary>
/// An int that is never kept plain in memory: it is stored XOR a key that changes on every set.
/// </summary>
public class SercurityInt
{
	static System.Random random_ = new System.Random();

	int key_ = 0;
	int value_ = 0;

	public int Value
	{
		get { return value_ ^ key_; }
		set
		{
			key_ = random_.Next();
			value_ = value ^ key_;
		}
	}
}
