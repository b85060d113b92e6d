/*
 * Reports a finished run count to Tenjin as a "RunsCompleted" event, with the count sent as a
 * string.
 */
using Alrenix.Framework.Utility;

namespace Alrenix.StackJump.Analytics
{
    public class TenjinController : Singleton<TenjinController>
    {
        public string apiKey = "";

        public void RunCompleted(int runs)
        {
            Tenjin.getInstance(apiKey).SendEvent("RunsCompleted", runs.ToString());
        }
    }
}
