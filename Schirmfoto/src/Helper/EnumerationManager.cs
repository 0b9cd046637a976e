/*
 * Keeps an ordered list of enumeration elements and numbers the visible ones 1, 2, 3 in list
 * order, writing each number into the element's box text. Adding an item or calling RemoveItem
 * renumbers the list. CurrentNumber holds the number the next visible element would get.
 */
using Schirmfoto.View.Controls;
using System.Collections.Generic;

namespace Schirmfoto.Helper
{
    class EnumerationManager
    {
        public int CurrentNumber { get; private set; }

        private List<EnumElement> Enumerations = new List<EnumElement>();

        public EnumerationManager()
        {
            CurrentNumber = 1;
        }

        public void AddItem(EnumElement item)
        {
            if (!Enumerations.Contains(item))
            {
                Enumerations.Add(item);
            }

            updateNumbers();
        }

        private void updateNumbers()
        {
            int numberCounter = 1;

            for (int i = 0; i < Enumerations.Count; i++)
            {
                EnumElement enumItem = Enumerations[i];
                // Hidden elements are skipped and take no number. For example, with visible,
                // hidden and visible elements, the boxes read 1 and 2 and CurrentNumber ends at 3;
                // with an empty list, CurrentNumber keeps its previous value.
                if (enumItem.IsVisible)
                {
                    enumItem.EnumBox.Text = numberCounter.ToString();
                    numberCounter++;
                }
                CurrentNumber = numberCounter;
            }
        }

        public void RemoveItem(EnumElement item)
        {
            updateNumbers();
        }

    }
}
