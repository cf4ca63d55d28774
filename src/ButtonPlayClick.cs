using UnityEngine;

public class ButtonPlayClick : MonoBehaviour {

    public AudioClip audioClick;

    private float savedTimeScale;

    void OnMouseDown()
    {
        audio.clip = audioClick;
        audio.pitch = Random.Range(0.9f, 1.1f);
        audio.Play();

        // Actions are chosen by GameObject name, so renaming these buttons in the scene silently
        // disables them.
        if (this.gameObject.name == "ButtonPlay")
        {
            HideMenu();
            GameObject.Find("_GM").GetComponent<GameMaster>().StartGame();
        }
        else if (this.gameObject.name == "ButtonExit")
            Application.Quit();
        else if (this.gameObject.name == "ButtonResume")
            GameObject.Find("ButtonPlay").GetComponent<ButtonPlayClick>().HideMenu();
    }

    public void HideMenu()
    {
        // savedTimeScale is only captured in ShowMenu, which is always called on ButtonPlay's, so
        // ButtonResume hides the menu through ButtonPlay's too and restores the scale it saved.
        Time.timeScale = savedTimeScale;

        GameObject[] gObjects = GameObject.FindGameObjectsWithTag("MenuElement");
        foreach (GameObject gObject in gObjects)
        {
            if (gObject.renderer != null)
                gObject.renderer.enabled = false;
            if (gObject.collider != null)
                gObject.collider.enabled = false;
        }
    }

    public void ShowMenu()
    {
        savedTimeScale = Time.timeScale;
        // A zero time scale freezes physics and scaled time while the menu is up.
        Time.timeScale = 0;

        GameObject[] gObjects = GameObject.FindGameObjectsWithTag("MenuElement");
        foreach (GameObject gObject in gObjects)
        {
            // Before a game has started there is nothing to resume, so the Resume button and
            // txtLabel1 stay hidden.
            if (!GameMaster.isPlaying && (gObject.name == "ButtonResume" || gObject.name == "txtLabel1"))
                continue;

            if (gObject.renderer != null)
                gObject.renderer.enabled = true;
            if (gObject.collider != null)
                gObject.collider.enabled = true;
        }
    }
}
