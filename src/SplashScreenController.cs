/*
 * Picks the first scene from the stored LoginCompleted flag: "yes" opens HomeScreen at once, while
 * a missing or "no" flag opens LoginScreen after half a second; any other value loads nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashScreenController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if(! PlayerPrefs.HasKey("LoginCompleted"))
        {
            PlayerPrefs.SetString("LoginCompleted","no");
            // Invoke finds LoginScreen by its name, so renaming that method breaks the delay.
            Invoke("LoginScreen",0.5f);
        }
        else
        {
            string check = PlayerPrefs.GetString("LoginCompleted");
            Debug.Log(check);
            if("yes".Equals(check))
            {
                SceneManager.LoadScene("HomeScreen");
            }
            else if("no".Equals(check))
            {
                Invoke("LoginScreen",0.5f);
            }
        }
    }


    public void LoginScreen()
    {
        SceneManager.LoadScene("LoginScreen");
    }
}
