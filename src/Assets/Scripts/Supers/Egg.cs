/// <summary>
/// A super with no overrides, so it acts exactly as SmashySuper.
/// </summary>
public class Egg : SmashySuper {
}
