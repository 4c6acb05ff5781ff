using UnityEngine;

/// <summary>
/// This MonoBehaviour activates the View passed via Editor. All MonoBehaviours that control 
/// buttons must be connected to a ButtonsController.
/// </summary>
[RequireComponent(typeof(ViewManager))]
public class ButtonsController : MonoBehaviour {

	/// <summary>
	/// Static so the S methods work without a reference. It is set in Awake, so the last controller
	/// to wake owns it, and earlier static calls hit a null reference.
	/// </summary>
	private static ViewManager viewManager;

    void Awake() {
		viewManager = GetComponent<ViewManager>();
    }

	public void ActivateView(ViewManager.ViewNames name) {
		viewManager.ActivateView(name);
	}

    public static void SActiveView(ViewManager.ViewNames name)
    {
        viewManager.ActivateView(name);
    }

	public void ActivateLastView() {
		viewManager.ActivateLastView();
	}

    public static void SActivateLastView()
    {
        viewManager.ActivateLastView();
    }
}
