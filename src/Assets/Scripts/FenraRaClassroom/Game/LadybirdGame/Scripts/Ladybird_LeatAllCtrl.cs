/*
 * Holds all leaf rows. Init forwards words to the row at index, skipping a null word array or an
 * index past the array. Move slides the whole strip 750 units along x over two seconds, then calls
 * action.
 */
using DG.Tweening;
using UnityEngine;

public class Ladybird_LeatAllCtrl : MonoBehaviour
{
    public Ladybird_LeafGroupCtrl[] ladybird_LeafGroupCtrls;
    void Start()
    {
        
    }

    private void Update()
    {
    }

    public void Init(int index, string[] words,bool isClick)
    {
        if(words == null)
        {
            return;
        }
        if (index >= ladybird_LeafGroupCtrls.Length)
        {
            return;
        }
        ladybird_LeafGroupCtrls[index].Init(words,isClick);
    }

    public void Move(System.Action action = null)
    {
        Sequence sequence = DG.Tweening.DOTween.Sequence();
        sequence.Append(transform.GetComponent<RectTransform>().DOLocalMoveX(transform.GetComponent<RectTransform>().anchoredPosition.x + 750, 2));
        sequence.AppendCallback(delegate ()
        {
            action?.Invoke();
        });
    }
}
