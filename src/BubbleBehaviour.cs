/*
 * Plays a scripted speech or thought bubble from a string shaped like
 * "type:delay:repeatDelay-sprite:time|sprite:time". It waits delay seconds, steps through each
 * emoji entry for its time, then hides, waits repeatDelay and loops while repeatDelay is positive.
 * For example, "1:2:5-3:1.5|666:0.5|4:1" shows a thought balloon after 2 s: emoji 3 for 1.5 s, a
 * 0.5 s pause, emoji 4 for 1 s, then it repeats every 5 s. _bubbleShowing only records state;
 * HideBubble clears the flag and changes no renderer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BubbleBehaviour : MonoBehaviour
{
    public SpriteRenderer Balloon;
    public SpriteRenderer Emoji;
    public Sprite[] EmojiSprites;
    public Sprite SpeechSprite;
    public Sprite ThoughtSprite;
    
    private bool _bubbleShowing;
    private readonly WaitForSeconds _wait = new WaitForSeconds(0.1f);

    public void HideBubble()
    {
        if (_bubbleShowing)
        {
            _bubbleShowing = false;
        }
    }

    public IEnumerator DisplayBubble(string bString)
    {
        // The string must contain a '-'. Only the text between the first and second '-' is used as
        // the script.
        string[] balloonControl = bString.Split('-');
        string bText = balloonControl[1];
       
        string[] bSettings = balloonControl[0].Split(':');
        // All three settings are parsed as integers, so delays are whole seconds; a malformed
        // number throws FormatException.
        int bType = int.Parse(bSettings[0]);
        int bDelay = int.Parse(bSettings[1]);
        int bRepeatDelay = int.Parse(bSettings[2]);
        bool bRepeat = true;
        
        if ( bText == null)
        {
            bText = "3:1";
        }
        // Type 1 selects the thought balloon; any other value gives the speech balloon.
        if (bType == 1)
        {
            Balloon.sprite = ThoughtSprite;
        }
        else
        {
            Balloon.sprite = SpeechSprite;
        } 

        while (bRepeat)
        {
            yield return new WaitForSeconds(bDelay);
            _bubbleShowing = true;

            string[] speechArray = bText.Split('|');

            foreach (string speech in speechArray)
            {
                string[] speechParts = speech.Split(':');
                int thisSprite = int.Parse(speechParts[0]);
                // float.Parse uses the current culture, so the decimal separator in show times
                // follows that culture.
                float showTime = float.Parse(speechParts[1]);

                if (thisSprite == 666)
                {
                    //this is a delay between speeches on the stored speech - do nothing
                }
                else
                {
                    if ( thisSprite >= EmojiSprites.Length ) Debug.Log("Error: attempting to use empji at index: " + thisSprite + " which is out of range. Array Length is: " + EmojiSprites.Length);
                    // An index that is out of range keeps the previously shown emoji for this
                    // entry's duration.
                    if (thisSprite < EmojiSprites.Length) Emoji.sprite = EmojiSprites[thisSprite];
                }

                yield return new WaitForSeconds(showTime);

                if (thisSprite == 666)
                {
                    //this is a delay between speeches on the stored speech - do nothing after
                }
            }
            
            yield return _wait;
            _bubbleShowing = false;
            // The repeat wait runs before the check, so a repeatDelay of 0 still yields once
            // before the loop ends after a single pass.
            yield return new WaitForSeconds(bRepeatDelay);

            if (bRepeatDelay <= 0)
            {
                bRepeat = false;
            }
        }
        yield return null;
    }

    private void Start()
    {
        // Replaces any inspector-assigned sprites with every sprite under the Resources "Emoji"
        // folder.
        EmojiSprites = Resources.LoadAll<Sprite>("Emoji");
    }
}
