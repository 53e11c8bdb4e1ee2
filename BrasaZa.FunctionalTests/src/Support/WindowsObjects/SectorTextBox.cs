/*
 * Maps a position word to one of the main window's four sector text boxes, so step code can name a
 * sector as text.
 */
using System;
using TestStack.White.UIItems;

namespace BrasaZa.FunctionalTests.Support.WindowsObjects
{
    static class SectorTextBox
    {
        public static TextBox FindSectorTextBox(string textPosition, BrasaZaApp brasaZaApp)
        {
            TextBox sectorTextBox = null;
            // Matching is exact and case-sensitive, so "Left" or " left" falls to the default
            // case.
            switch (textPosition)
            {
                case "left":
                    sectorTextBox = brasaZaApp.Main.LeftSectorText;
                    break;
                case "right":
                    sectorTextBox = brasaZaApp.Main.RightSectorText;
                    break;
                case "top":
                    sectorTextBox = brasaZaApp.Main.TopSectorText;
                    break;
                case "bottom":
                    sectorTextBox = brasaZaApp.Main.BottomSectorText;
                    break;
                default:
                    // Any other value, null included, throws instead of returning a null text box.
                    throw new ArgumentException("Unknown sector position.", nameof(textPosition));
            }

            return sectorTextBox;
        }
    }
}
