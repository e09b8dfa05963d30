// Stands in for the UniClipboard plug-in (the device clipboard); replacement: the text is kept in memory.
public class UniClipboard
{
	public static string value { get; set; }
}
