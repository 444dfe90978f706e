/// <summary>
/// Sets its static achievement flag, which is cleared at each level start, then runs the shared
/// super.
/// </summary>
public class SmashyBully : SmashySuper {

	public static bool achievement;

	public override void SuperActivate() {
		achievement = true;
		base.SuperActivate();
	}
}
