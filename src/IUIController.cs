/*
 * A screen that UIManager can show, hide and send the back key to.
 */
public interface IUIController {
	string Name { get; }
	void Show();
	void Hide(bool immediately = false);
	void OnBackClick();
	void DisableInput();
}
