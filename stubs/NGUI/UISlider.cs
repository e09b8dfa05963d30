// NGUI replacement: UISlider, a progress bar the player can drag (replacement; the value is all that is kept).
public class UISlider : UIProgressBar
{
}
