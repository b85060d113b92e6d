/*
 * Activates the panel and, when a balance text is assigned, writes the CurrencyManager singleton's
 * balance into it; the text updates only when Show is called.
 */
using Alrenix.Framework.Currencies;
using Alrenix.Framework.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.StackJump.UI
{
    public class CurrencyPanel : MonoBehaviour
    {
        public static CurrencyPanel instance;
        public Text balanceText;

        void Awake()
        {
            instance = this;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            if (balanceText)
            {
                balanceText.text = Singleton<CurrencyManager>.Instance.Balance.ToString();
            }
        }
    }
}
