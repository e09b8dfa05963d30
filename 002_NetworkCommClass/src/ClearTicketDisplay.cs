/*
 * Stores a clear-ticket count and shows it with thousands separators, for example 12345 as 12,345
 * and 0 as 0.
 */
using UnityEngine;

public class ClearTicketDisplay : DisplayBase
{
	private void Start()
	{
	}

	public void SetClearTicket(int ticket)
	{
		this.clearTicket_ = ticket;
		string text = string.Format("{0:#,###0}", this.clearTicket_);
		this.clearTicketLabel_.text = text;
	}

	[SerializeField]
	private UILabel clearTicketLabel_;

	private int clearTicket_;
}
