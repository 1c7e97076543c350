/// <summary>
/// Lets code ask whether the pointer is over the UI; EditorUI implements it.
/// </summary>
public interface IUserInterface {

	bool IsMouseOverGui();
}
