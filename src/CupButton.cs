/*
 * Pairs a UI Button with an integer index, both set once through the constructor.
 */
using UnityEngine;
using UnityEngine.UI;

public struct CupButton
{
    private Button _button;
    private int _index;

    public Button Button
    {
        get => _button;
    }
    public int Index
    {
        get => _index;
    }

    public CupButton(Button button, int index)
    {
        _button = button;
        _index = index;
    }
}
