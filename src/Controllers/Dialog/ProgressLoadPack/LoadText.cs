/*
 * Shows a percentage as three separate digit texts for hundreds, tens and units, leaving leading
 * zero positions blank.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pics.Controllers.Dialog.ProgressLoadPack
{
    public class LoadText : MonoBehaviour
    {
        public Text TextOne;
        public Text TextTwo;
        public Text TextThree;

        public void SetText(int procent)
        {
            TextThree.text = (procent % 10).ToString();
            int hundred = procent / 100;
            // The tens text is blank when tens and hundreds are both zero but shows 0 for 100; for
            // example 100 gives 1,0,0, 42 gives blank,4,2 and 5 gives blank,blank,5.
            TextTwo.text = (procent % 100 / 10) == 0
                ? (hundred == 1 ? 0.ToString() : string.Empty)
                : (procent % 100 / 10).ToString();

            TextOne.text = hundred == 0 ? string.Empty : hundred.ToString();
        }
    }
}
