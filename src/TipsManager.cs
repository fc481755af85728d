/*
 * Shows narrated tip text on a UI Text with a typewriter effect, and fades it out again. StartTip,
 * HexTip and EndTip each fill fullText and then call TipsActive, which restarts the TipsIn
 * coroutine to reveal the text one character at a time, with a sound per step. EndTip builds its
 * text from the candy count, hex ability, cauldron payment and book state, in a fixed order. Skip
 * jumps straight to the whole text, and TipsInactive fades the text's alpha to zero through
 * TipsOut.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

public class TipsManager : MonoBehaviour
{
    /// <summary>
    /// Base seconds per revealed character. A newline waits ten times longer, and every wait is
    /// then randomized by ±20%.
    /// </summary>
    public float delay;
    /// <summary>
    /// Set true when either coroutine begins, and false when it finishes or when Skip is called.
    /// </summary>
    public bool isRunning;

    SamhainManager samhainManager;
    UIManager UI;

    Text tipsText;
    SkipManager skip;

    float currentDelay;
    string fullText;
    string currentText;
    /// <summary>
    /// Working copy of the text colour whose alpha the coroutines drive. Its RGB is captured once,
    /// in SetText.
    /// </summary>
    Color tempColor;

    void Awake()
    {
        samhainManager = SamhainManager.instance;
        UI = samhainManager.UI;

        tipsText = GetComponent<Text>();
        // GetComponentInChildren also checks this GameObject itself before its children.
        skip = GetComponentInChildren<SkipManager>();
    }

    void Start()
    {
        SetText();
    }

    void SetText()
    {
        // Keeps the text's RGB but hides it at alpha 0 until a tip is activated.
        tempColor = new Color(tipsText.color.r, tipsText.color.g, tipsText.color.b, 0);
        tipsText.color = tempColor;

        tipsText.text = string.Empty;
    }

    void TipsActive()
    {
        // Stops any running reveal or fade so the new reveal doesn't interleave with it.
        StopAllCoroutines();
        tipsText.text = string.Empty;

        tempColor.a = 1;
        tipsText.color = tempColor;
        StartCoroutine("TipsIn");
    }

    public void TipsInactive()
    {
        StopAllCoroutines();

        tempColor.a = 1;
        tipsText.color = tempColor;
        StartCoroutine("TipsOut");
    }

    void AddBold()
    {
        // Wraps the newest character in grey bold tags unless it is a newline. For example, "Lo"
        // becomes "L<b><color=grey>o</color></b>".
        if (currentText.Length > 0 && currentText.Substring(currentText.Length - 1, 1) != "\n")
        {
            currentText = currentText.Insert(currentText.Length - 1, "<b><color=grey>");
            currentText = currentText.Insert(currentText.Length, "</color></b>");
        }
        tipsText.text = currentText;
    }

    /// <summary>
    /// Replaces fullText rather than appending to it, so it must run first in EndTip. Tiers are
    /// tested from high to low: 100+, 50–99, 25–49, 1–24, then 0 or less. For example, 60 candy
    /// picks the second message.
    /// </summary>
    void CandyCheck()
    {
        int candyCount = samhainManager.candyCount;

        if (candyCount >= 100)
        {
            fullText = "\n\nWith a number as glorious as " + candyCount + " sweets, \nsurely thy position in Otherworld shall dramatically increase.";
            return;
        }
        if (candyCount >= 50)
        {
            fullText = "\n\nThou has brought home quite a bounty, around " + candyCount + " I'm told. \nSamhain history shall remember a candy thief so bold. ";
            return;
        }
        if (candyCount >= 25)
        {
            fullText = "\n\nThou found " + candyCount + " candy, a truly modest haul. \nPerhaps thou can try harder when Samhain returns next Fall. ";
            return;
        }
        if (candyCount > 0)
        {
            fullText = "\n\nA sum so miniscule, I struggle to see, \nhow " + candyCount + " candy could make thy return worthy. ";
        }
        else
        {
            fullText = "\n\nThou has failed to return with a even single confection, \nthink upon this immense failure during thy impending dissection. ";
        }
    }

    void SpellCheck()
    {
        if (samhainManager.hexAbility == true)
        {
            fullText = fullText + "\n\nFrom Kathleen The Goat, thou learned the Candy Hex Curse. \nA redundant name, indeed, for a dark power so perverse.";
        }
        else
        {
            fullText = fullText + "\n\nThy ignorance of magic would seem to some a mistake. \nPerhaps exchanged for candy, a potion Kathleen could make.";
        }
    }

    /// <summary>
    /// Adds a line only when the hex ability was gained. Otherwise fullText is left unchanged.
    /// </summary>
    void TipCheck()
    {
        if (samhainManager.hexAbility == true)
        {
            float candy = samhainManager.cauldron.candyNumber;
            float cost = samhainManager.cauldron.cost;

            // Ratio of surplus candy to cost. For example, candy 12 and cost 10 gives (12−10)/10 =
            // 0.2, which selects the ≥0.1 message.
            if ((candy - cost) / cost >= 0.5f)
            {
                fullText = fullText + "\n\nKathleen feels uneasy with a tip so excessive. \nShe is in a relationship, and feels thou art being aggressive. ";
            }
            else if ((candy - cost) / cost >= 0.25f)
            {
                fullText = fullText + "\n\nThou left goat Kathleen a quite generous gratuity. \nValorous fortune awaits thee of no ambiguity. ";
            }
            else if ((candy - cost) / cost >= 0.1f)
            {
                fullText = fullText + "\n\nThy tip was appropriate, a little cheap at worst. \nThou may go forth, knowing thou art probably not cursed. ";
            }
            else
            {
                fullText = fullText + "\n\nThy lack of tip is news upon which Kathleen has now focused. \nFor thy own sake, I hope thee likes frogs and locusts. ";
            }
        }
    }

    void BookCheck()
    {
        if (samhainManager.openedBook == true)
        {
            fullText = fullText + "\n\nThou followed the clues, and broke open the clasp, \nnow the knowledge of the Tome is within thy grasp. ";
        }
        else
        {
            fullText = fullText + "\n\nHidden among headstones, runes offer a key. \nNow, in their absence, the Samhain Tome eludes thee. ";
        }
    }

    public void StartTip()
    {
        fullText =
        "Lo, it is Samhain, howls a cold wind, unforgiving. \nThe eve undead stalk, freely, the Land of the Living. " +

        "\n\nReturn thee to Otherwold with a bounty of candy. " +
        "\nIn this task the Left Mouse Button may come in handy. " +

        "\n\nIt may now seem strange, but thou needs to know, " +
        "\nthat one can indeed press the Right Mouse Button to throw. " +

        "\n\nShould there ever be a need to take leave of the ground, " +
        "\nthe Spacebar will jump, propelling players skybound. " +

        "\n\nThe W A S D keys will drive thine body with haste, " +
        "\nthis being the tradition upon which the First Person genre is based. ";

        TipsActive();
    }

    public void HexTip()
    {
        fullText =
        "Beneath a pale, yellow light of a strange, eerie flicker,\n thou has drank freely from Kathleen's green elixir. " +
        "\n\nThou may now cast hexes upon plump, orange gourds. " +
        "\nUse the left mouse button on pumpkins to grow thy candy hoard. ";

        TipsActive();
    }

    public void EndTip()
    {
        // Order matters: CandyCheck resets fullText, and the other checks append to it.
        CandyCheck();
        SpellCheck();
        TipCheck();
        BookCheck();

        TipsActive();
    }

    public void Skip()
    {
        isRunning = false;

        StopAllCoroutines();
        // Shows the full text without the bold highlight, and alpha stays where TipsActive set it.
        tipsText.text = fullText;
    }

    IEnumerator TipsIn()
    {
        isRunning = true;
        skip.SkipTextActive();

        for (int i = 0; i < fullText.Length; i++)
        {
            // Shows the first i characters, so step 0 shows nothing and the final character only
            // appears after the loop.
            currentText = fullText.Substring(0, i);
            UI.AssignUISound("marker1");

            // The pause is chosen by the character about to be revealed next.
            if (fullText.Substring(i, 1) == "\n")
            {
                currentDelay = delay*10;
            }
            else
            {
                currentDelay = delay;
            }
            AddBold();

            // With delay 0.05, a normal wait falls between 0.04 and 0.06 seconds, and a newline
            // wait between 0.4 and 0.6.
            currentDelay = Random.Range(currentDelay * 0.8f, currentDelay * 1.2f);

            yield return new WaitForSeconds(currentDelay);
        }

        currentText = fullText;
        tipsText.text = currentText;
        isRunning = false;
    }

    IEnumerator TipsOut()
    {
        isRunning = true;
        while (tempColor.a > 0.01f)
        {
            // Each frame moves alpha a 5×deltaTime fraction of the way toward 0, about 8% at 60
            // fps. Because it never reaches 0 exactly, the loop stops below 0.01 and snaps to 0.
            tempColor.a = Mathf.Lerp(tempColor.a, 0, Time.deltaTime * 5.0f);
            tipsText.color = tempColor;
            yield return null;
        }

        tempColor.a = 0f;
        tipsText.color = tempColor;
        isRunning = false;
    }
}
