/// <summary>
/// Lets a brick react to a ball's hit, with an extra integer argument.
/// </summary>
public interface IBrick {
	void Collide(Ball b, int special);
}
