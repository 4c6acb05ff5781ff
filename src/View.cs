using UnityEngine;

/// <summary>
/// This is a generic class for the views that will be controlled by the ViewManager.
/// </summary>
public class View : MonoBehaviour {

	[Header("Propiedades de View")]
	/// View name for comparative in activation check
	/// <summary>
	// Este es el nombre que tendrá la vista en el inspector y el que se cargará al llamarse la vista
	// ahora se deben crear los inputs específicos para esta vista en su controlador de inputs
	/// </summary>
	public ViewManager.ViewNames viewName;

	/// View to control audio behaviour
	/// <summary>
	/// Esto es para determinar que vista se reproducirá cuando el juego esté en pausa y que permitirá pausarlo
	/// </summary>
	public bool inGame;

	private bool active;

	private int id;

	/// View Ids for situations where this view should not deactivate another view when enabled.
	/// Tooltip sets the popup text in the Inspector
	[Space(20)]
	[Tooltip("Views con las que es compatible esta view. Si se activa una view que está en esta lista, esta view no se desactivará.")]
	public ViewManager.ViewNames[] compatibleViews;

	[Header("La vista que se cargara por defecto al cerrar esta")]
	public ViewManager.ViewNames nextDefaultView;

	protected virtual void Awake () {
		// Registered once in Awake, so the view still hears notifications after Active has
		// switched its GameObject off.
		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnViewChanged), NotificationTypes.onviewchanged );
	}

	// Use this for initialization
	protected virtual void Start () {
	
	}

    /// Callback method that the NotificationCenter will use when an onviewchanged notification is sent.
	/// <param name="note">The notification containing the int name of the view being loaded.</param>
	protected virtual void OnViewChanged(Notification note) {
		// The note must be an IntNotification. Any other type casts to null, and reading varInt
		// then throws.
		IntNotification viewNotification = note as IntNotification;
		//Find out if the view loaded is one of this views allowed views
		foreach(ViewManager.ViewNames i in compatibleViews) {
			if((int)i == viewNotification.varInt) {
				Active = true;
				return; // we're done here
			}
		}
		if(viewNotification.varInt == (int)viewName) {
			Active = true;
		} else {
			Active = false;
		}
	}

    public virtual void OnDisable()
    {
    }

    public virtual void OnEnable()
    {
    }

	/// <summary>
	/// Setting this toggles the GameObject, which runs OnEnable or OnDisable on this view and its
	/// subclasses.
	/// </summary>
	public bool Active {
		get {
			return active;
		}
		set {
			active = value;
			gameObject.SetActive (value);
		}
	}

	public int ID {
		get {
			return id;
		}
		set {
			id = value;
		}
	}
}
