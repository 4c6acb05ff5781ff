using UnityEngine;

/// <summary>
/// if the main view screen should change to a new view, when this script is evaluating the inputs.
/// Probably this view should have some sounds and transitions at some moment. 
/// </summary>
[RequireComponent(typeof(View))]
public class ViewInputController : MonoBehaviour
{
    public AudioClip audioClip = null;

    // should this view use the nextView property based on the value of useDefaultView,
    // or should it just use whatever is set in the custom nextView field in this component?
    public bool useDefaultView = true;
    public ViewManager.ViewNames nextView;

    // should this View wait for any Input, or only wait for BackButton Input?
    public bool useBackButton = false;

    ViewManager.ViewNames viewDefaultFlow;
    Ray ray;

    private void Start()
    {
        // Read once in Start. Later changes to nextDefaultView on the View are not seen.
        viewDefaultFlow = GetComponent<View>().nextDefaultView;
    }

    void Update()
    {
        // A tap changes view only when the ray from Camera.main hits no 3D collider, so taps on
        // collider buttons stay with those buttons.
        if (!useBackButton && Input.GetMouseButtonDown(0))
        {
            ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y));
            if (!Physics.Raycast(ray.origin, ray.direction * 10))
            {
                ChangeView();
            }
        }

        // With useBackButton set, taps are ignored and only releasing Escape changes the view.
        if (useBackButton && Input.GetKeyUp(KeyCode.Escape))
        {
            ChangeView();
        }
    }

    void ChangeView() {
        GameDataSingleton.GetInstance.audioManager.Play(audioClip, Vector3.zero, false);

        if (useDefaultView)
        {
            ButtonsController.SActiveView(viewDefaultFlow);
        }
        else
        {
            ButtonsController.SActiveView(nextView);
        }
    }

}
