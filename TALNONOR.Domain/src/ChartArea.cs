/*
 * Holds one chart pane's settings: whether it is the main pane, its height as a percentage, and
 * the names of the indicators drawn in it, which callers edit directly through the returned list.
 */
using System.Collections.Generic;

namespace TALNONOR.Domain
{
    public class ChartArea
    {
        private bool isMain = false;

        private readonly List<string> indicators = new List<string>();

        public List<string> Indicators
        {
            get { return indicators; }
        }

        public bool IsMain
        {
            get { return isMain; }
            set { isMain = value; }
        }

        private double percentHeight;

        public double PercentHeight
        {
            get { return percentHeight; }
            set { percentHeight = value; }
        }

        /// <summary>
        /// Keeps every entry equal to fml.main ignoring case, duplicates included; removals go
        /// through a second list because changing a List inside its own foreach throws.
        /// </summary>
        public void RemoveAllIndicatorsExceptMain()
        {
            var indicatorsToRemove = new List<string>();
            foreach (var indicator in Indicators)
            {
                if (indicator.ToLower() != "fml.main")
                    indicatorsToRemove.Add(indicator);
            }
            foreach (var indicator in indicatorsToRemove)
            {
                indicators.Remove(indicator);
            }
        }
    }
}
