// NGUI replacement: UI2DSprite, a widget showing a Unity Sprite; nothing is drawn (replacement).
public class UI2DSprite : UIBasicSprite
{
}
