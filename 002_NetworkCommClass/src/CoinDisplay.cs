/// <summary>
/// Shows the stored value minus a separately set subtraction, with thousands separators; a new
/// subtraction only appears on the label at the next SetValue call.
/// </summary>
public class CoinDisplay : DisplayBase
{
	public override void SetValue(int value)
	{
		this.value_ = value;
		string text = string.Format("{0:###,###,###,###0}", this.value_ - this.subtraction_);
		this.valueLabel_.text = text;
	}

	public void SetSubtraction(int value)
	{
		this.subtraction_ = value;
	}

	public int GetSubtraction()
	{
		return this.subtraction_;
	}

	private int subtraction_;
}
