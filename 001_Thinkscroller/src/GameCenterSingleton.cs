/// <summary>
/// Empty placeholder; holds no members.
/// </summary>
public class GameCenterSingleton {
}
