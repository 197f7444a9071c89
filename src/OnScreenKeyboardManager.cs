/*
 * Keeps one scene-wide link between input fields and the OnScreenKeyboard found after each scene
 * load. It re-subscribes to that keyboard's active-state event and relays it as OnShow or OnHide.
 * Show points the keyboard at a field and, for a SubmitInputField, hides it again on submit.
 * Update hides the keyboard after a left click above the keyboard's "Main" child, unless an
 * InputField is selected. All of this runs only while ActivePlatform is true.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class OnScreenKeyboardManager : MonoBehaviour
{
    
    public event Action OnShow;
    public event Action OnHide;

    public static OnScreenKeyboardManager Instance
    {
        get
        {
            // Uses UnityEngine.Object's bool conversion, so a destroyed instance also triggers a
            // new scene search; the result is null if no manager exists.
            if (instance == false)
            {
                instance = FindObjectOfType<OnScreenKeyboardManager>();
            }

            return instance;
        }
    }

    private bool ActivePlatform {
        get
        {
            // ForceOnAndroid defaults to true, so this is true on every platform unless that field
            // is cleared in the Inspector.
            return Application.platform == RuntimePlatform.WindowsPlayer ||
                Application.platform == RuntimePlatform.WindowsEditor ||
                Application.platform == RuntimePlatform.OSXEditor ||
                Application.platform == RuntimePlatform.WebGLPlayer ||
                ForceOnAndroid;
        }
    }

    public bool ForceOnAndroid = true;

    private void Awake()
    {
        // The keyboard reference stays null until a sceneLoaded event reaches this handler.
        SceneManager.sceneLoaded += this.OnLevelFinishedLoading;
    }

    private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        if (this.keyboard)
        {
            // Unhooks the previous keyboard first, so a keyboard from the old scene stops raising
            // OnShow and OnHide.
            this.keyboard.OnActiveUpdate -= this.OnActiveUpdate;
        }

        this.keyboard = FindObjectOfType<OnScreenKeyboard>();

        if (this.keyboard)
        {
            this.keyboard.OnActiveUpdate += this.OnActiveUpdate;
            // Used by Update as the screen-height boundary between a keyboard click and an outside
            // click.
            this.keyboardHeight = this.keyboard.transform.Find("Main") as RectTransform;
        }
    }

    private void OnActiveUpdate(bool isActive)
    {
        if (isActive && this.OnShow != null)
        {
            this.OnShow();
        }
        else if (!isActive && this.OnHide != null)
        {
            this.OnHide();
        }
    }

    void Update()
    {           

        if (!ActivePlatform)
            return;

        if (!this.keyboard)
            return;

        if (!this.keyboard.isActive)
            return;

        // Only the frame in which the left button goes down is considered.
        if (!Input.GetMouseButtonDown(0))
            return;

        // max y to still consider as keyboard
        float keyboardY = Camera.main.WorldToScreenPoint(this.keyboardHeight.position).y;

        // make sure not on keyboard
        if (Input.mousePosition.y < keyboardY)
            return;

        // there is already something selected so dont steal focus
        GameObject gameObject = EventSystem.current.currentSelectedGameObject;
        if (gameObject && gameObject.GetComponent<InputField>())
            return;

        this.Hide();
    }

    public void Show(InputField inputField)
    {
        if (!ActivePlatform)
            return;

        if (this.keyboard)
        {
            this.keyboard.SetActiveFocus(inputField);
        }
        // Removing before adding keeps at most one SubmitInputField hooked to HandleSubmit.
        RemoveOnSubmitListener();
        AddOnSubmitListener(inputField);
    }

    private void HandleSubmit()
    {
        this.Hide();
    }

    public void Hide()
    {
        if (!ActivePlatform)
            return;

        if (this.keyboard)
        {
            this.keyboard.SetActive(false);
        }
        RemoveOnSubmitListener();
    }

    private void AddOnSubmitListener(InputField inputField)
    {
        // A plain InputField casts to null here, so submitting it never hides the keyboard
        // automatically.
        SubmitInputField submitField = inputField as SubmitInputField;
        if (!submitField)
        {
            return;
        }

        submitField.OnInputSubmit += HandleSubmit;
        this.submitInputField = submitField;
    }

    private void RemoveOnSubmitListener()
    {
        if (submitInputField == null)
        {
            return;
        }

        // Cleared after unhooking so a second Hide or Show skips this step.
        submitInputField.OnInputSubmit -= HandleSubmit;
        this.submitInputField = null;
    }

    private static OnScreenKeyboardManager instance;

    private OnScreenKeyboard keyboard;

    private RectTransform keyboardHeight;

    private SubmitInputField submitInputField;
}
