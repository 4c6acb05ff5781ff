using UnityEngine;

/// <summary>
/// Activates one view at a time: every View hears onviewchanged and switches itself on or off.
/// </summary>
public class ViewManager : MonoBehaviour {

	public enum ViewNames { gameplay, score, shop, shopBanner, surpriseBox, surpriseBoxBanner }

	public View[] views;

	// The view left by the last change, null before the first one.
	public static View LastView;
	private View currentView;

	void Start(){
		ActivateView(views[0].viewName);
	}

	/// <summary>
	/// The ViewForkManager of the view being left, if it has one, may send the flow to another view.
	/// </summary>
	public void ActivateView(ViewNames name){
		if(currentView != null){
			ViewForkManager forkManager = currentView.GetComponent<ViewForkManager>();
			if(forkManager != null){
				forkManager.EvaluateForkOptions(ref name);
			}
		}
		LastView = currentView;
		foreach(View view in views){
			if(view.viewName == name){
				currentView = view;
			}
		}
		NotificationCenter.defaultCenter.postNotification(new IntNotification(NotificationTypes.onviewchanged, (int)name));
	}

	public void ActivateLastView(){
		ActivateView(LastView.viewName);
	}
}
