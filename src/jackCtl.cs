/*
 * One tile in a pick-a-figure round. setupSimbol gives the tile a figure index and a position
 * number and resets it. A click plays the open animation and raises beginOpen, and endOpenFigure
 * then shows the lit sprite and raises endOpen with the figure and number. WinersMark, OpenLoosers
 * and showSelection restyle the tile afterwards, depending on whether it was opened or chosen.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class jackCtl : MonoBehaviour
{
    public delegate void EndOpen(int a, int b);

    public delegate void BeginOpen(int a);

    public Button openBtn;

    public GameObject marca;

    public Animator anim;

    public Animator selectionColor;

    public Image figureResult;

    public Sprite[] figuresOn;

    public Sprite[] figuresOff;

    /// <summary>
    /// Indexes both sprite arrays; it must be set by setupSimbol before any sprite is shown.
    /// </summary>
    [NonSerialized]
    public int figIndex = -1;

    [NonSerialized]
    public bool isOpen;

    [NonSerialized]
    public bool isChoose;

    private int number;

    public event EndOpen endOpen;

    public event BeginOpen beginOpen;

    public void setupSimbol(int a, int b)
    {
        selectionColor.gameObject.SetActive(value: false);
        anim.enabled = true;
        anim.Play("animIdle");
        figIndex = a;
        isOpen = false;
        isChoose = false;
        openBtn.interactable = true;
        number = b;
        marca.SetActive(value: false);
        openBtn.enabled = true;
    }

    public void enableBtn(bool a)
    {
        openBtn.interactable = a;
    }

    /// <summary>
    /// The button is disabled before beginOpen fires, so a second click cannot raise the event
    /// again.
    /// </summary>
    public void OnClick()
    {
        openBtn.enabled = false;
        isOpen = true;
        isChoose = true;
        if (this.beginOpen != null)
        {
            this.beginOpen(number);
        }
        openBtn.interactable = false;
        anim.enabled = true;
        anim.Play("animOpen");
    }

    /// <summary>
    /// Only an opened tile whose figure equals the winning index gets the mark.
    /// </summary>
    public void WinersMark(int a)
    {
        if (isOpen && a == figIndex)
        {
            marca.SetActive(value: true);
        }
    }

    /// <summary>
    /// The animator is disabled so the dim sprite set here is not replaced by animation.
    /// </summary>
    public void OpenLoosers()
    {
        openBtn.interactable = false;
        anim.enabled = false;
        figureResult.sprite = figuresOff[figIndex];
    }

    public void showSelection(string a)
    {
        if (isChoose)
        {
            selectionColor.gameObject.SetActive(value: true);
            selectionColor.Play(a);
        }
    }

    /// <summary>
    /// Shows the lit sprite for figIndex and reports it together with this tile's number to endOpen
    /// listeners.
    /// </summary>
    public void endOpenFigure()
    {
        openBtn.interactable = false;
        anim.enabled = false;
        figureResult.sprite = figuresOn[figIndex];
        if (this.endOpen != null)
        {
            this.endOpen(figIndex, number);
        }
    }
}
