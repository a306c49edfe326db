/*
 * Shows a dice roll: StartDicint flips through diceSprites and then displays a chosen face, while
 * OnMouseDown shows a random face after a one-second delay. Faces are the Dice objects, indexed
 * from 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RollDice : MonoBehaviour
{
    public GameObject rollingDice;
    public GameObject[] Dice;

    /// <summary>
    /// 掷色子动画的图片集合
    /// </summary>
    public List<Sprite> diceSprites;


    public bool isPause;
    // Start is called before the first frame update
    void Start()
    {
        rollingDice.GetComponent<Button>().onClick.AddListener(() =>
        {
        });
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnMouseDown()
    {
        Debug.Log("[mouse Down]");
        // Expects at least six Dice faces; rollDice is called by name one second later and
        // Random.Range with int bounds picks 0 to 5.
        for (int i = 0; i < 6; i++)
        {
            Dice[i].SetActive(false);
        }
        rollingDice.SetActive(true);
        Invoke("rollDice", 1);
    }

    void rollDice()
    {
        rollingDice.SetActive(false);
        int i = UnityEngine.Random.Range(0, 6);
        Dice[i].SetActive(true);
    }

    /// <summary>
    /// 开始播放动画
    /// </summary>
    /// <param name="num"></param>
    public void StartDicint(int num, Action action = null)
    {
        // Stopping all coroutines cancels a roll still in progress, so its callback never fires.
        StopAllCoroutines();

        isPause = !isPause;
        StartCoroutine(TurnDice(num, action));
    }


    IEnumerator TurnDice(int num, Action action = null)
    {
        // Three passes at 0.08 s per sprite; with six sprites that is 18 frames, about 1.44 s,
        // before face num and the callback.
        for (int i = 0; i < 3; i++)
        {
            foreach (Sprite sprite in diceSprites)
            {
                rollingDice.GetComponent<Image>().sprite = sprite;
                yield return new WaitForSeconds(0.08f);

            }
        }
        Dice[num].SetActive(true);
        rollingDice.SetActive(true);
        rollingDice.GetComponent<Image>().sprite = Dice[num].GetComponent<Image>().sprite;
        action?.Invoke();
    }
}
