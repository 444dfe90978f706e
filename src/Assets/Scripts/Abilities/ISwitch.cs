/// <summary>
/// Contract for objects that react to a switch's pressed, warning and done signals.
/// </summary>
public interface ISwitch {
	void SwitchPressed();
	void SwitchDone();
	void SwitchWarning();
}
