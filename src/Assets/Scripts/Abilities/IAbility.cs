/// <summary>
/// Ability actions a ball triggers: activate, super-activate, and a shot returning a bool.
/// </summary>
public interface IAbility {
	void Activate();
	void SuperActivate();
	bool Shoot();
}
