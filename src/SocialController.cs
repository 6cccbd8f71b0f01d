/*
 * Wraps Twitter and Facebook sharing behind simple calls for init, login, logout, session checks
 * and posting an image with a fixed message. Each call fetches the service object through
 * TwitterX.Get or FacebookX.Get. Awake first creates the Facebook and Android Twitter manager
 * objects from their prefabs as children of this object.
 */
using UnityEngine;

public class SocialController : MonoBehaviour
{
	#region Public Member Variables
    public GameObject FacebookMobileManager;
    public GameObject TwitterAndroidManager;
    public GameObject TwitterIosManager;
	#endregion
	
	#region Unity Specific
    protected void Awake()
    {
		InstantiateAndParentGameObject(FacebookMobileManager);
		InstantiateAndParentGameObject(TwitterAndroidManager);
    }
	#endregion
	
	#region Public Methods
	public void InitTwitter()
    {
        TwitterX.Get().Init();
	}

    public void InitFacebook()
    {
        FacebookX.Get().Init();
    }

    public void LoginTwitter()
    {
        TwitterX.Get().Login();
    }

    public void LoginFacebook()
    {
        FacebookX.Get().TryLogin();
    }

    public void LogoutTwitter()
    {
        TwitterX.Get().Logout();
    }

    public void LogoutFacebook()
    {
        FacebookX.Get().Logout();
    }

    public bool IsLoggedInFacebook()
    {
        return FacebookX.Get().IsSessionValid();
    }

    public bool IsLoggedInTwitter()
    {
        return TwitterX.Get().IsLoggedIn();
    }

    /// <summary>
    /// The image argument goes to TryPostImage unchanged; when the service asks for confirmation,
    /// posting happens only in the alert's OK callback, and Cancel has no callback, so nothing is
    /// posted.
    /// </summary>
    public void PostImageTwitter(string image)
    {
        if (TwitterX.Get().DoesRequireConfirmation())
        {
            Etcetera.ShowAlert("Confirm", "Do you want the DorroTor P1 app to upload the photo to Twitter?", () =>
            {
                TwitterX.Get().TryPostImage("Explore the world's ultimate aero car on your smartphone or tablet with the DorroTor P1 app #DorroTorP1", image);
            }, null, null, "OK", "Cancel", false);
        }
        else
        {
            TwitterX.Get().TryPostImage("Explore the world's ultimate aero car on your smartphone or tablet with the DorroTor P1 app #DorroTorP1", image);
        }
    }

    /// <summary>
    /// Follows the same confirm-then-post path as PostImageTwitter, with its own message and a null
    /// third argument to TryPostImage.
    /// </summary>
    public void PostImageFacebook(string image)
    {
        if (FacebookX.Get().DoesRequireConfirmation())
        {
            Etcetera.ShowAlert("Confirm", "Do you want the DorroTor P1 app to upload the photo to Facebook?", () =>
            {
                FacebookX.Get().TryPostImage("Explore the world's ultimate aero car on your smartphone or tablet with the DorroTor P1 app for iOS and Android.",
                                             image,
                                             null);
            }, null, null, "OK", "Cancel", false);
        }
        else
        {
            FacebookX.Get().TryPostImage("Explore the world's ultimate aero car on your smartphone or tablet with the DorroTor P1 app for iOS and Android.",
										 image,
                                         null);
        }
    }
	#endregion
	
	#region Private Methods
	private void InstantiateAndParentGameObject(GameObject prefab)
	{
		// Instantiate returns Object, hence the cast; parenting under this transform keeps the
		// copies with the controller in the hierarchy.
		var tempGameObject = (GameObject) Instantiate(prefab);
		tempGameObject.transform.parent = transform;
	}
	#endregion
}
