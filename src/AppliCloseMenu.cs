/*
 * Quit confirmation: yes quits the application, no hides this menu.
 */
using UnityEngine;

public class AppliCloseMenu : MonoBehaviour
{
    // OKが押されたとき.
    public void PushYes()
    {
        // ゲーム終了.
        Application.Quit();
    }

    public void PushNo()
    {
        // メニューを閉じる.
        this.gameObject.SetActive(false);
    }
}
