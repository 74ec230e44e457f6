/*
 * Compose window for a message. It keeps a live count of characters left, which is 140 minus the
 * typed length minus the closing text's length, and it turns line breaks into spaces. It looks for
 * web links when a word is finished with a space and when text is pasted. Each link whose host is
 * not bit.ly goes to MainController.RequestURLShortening together with this form. The public
 * ReplaceURL swaps whole words in the text for a replacement, and the insert button hands the text
 * to the controller. Settings are read from MainController.Instance.GlobalConfiguration each time
 * they are needed.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CommonUtilities.UI;

namespace Presentweets
{
    public partial class TweetInsertionForm : Form
    {
        /// <summary>
        /// Closing text copied from the global configuration when the form opens.
        /// </summary>
        private String endString;

        public TweetInsertionForm()
        {

            InitializeComponent();
            this.tweetTextBox.TextChanged += new EventHandler(tweetTextBox_TextChanged);
            this.tweetTextBox.KeyDown += new KeyEventHandler(tweetTextBox_KeyDown);
            // PasteEvent comes from AdvancedTextBox and carries the clipboard text through
            // ClipboardEventArgs.
            this.tweetTextBox.PasteEvent += new AdvancedTextBox.ClipboardEventHandler(tweetTextBox_PasteEvent);
            this.endString = MainController.Instance.GlobalConfiguration.EndString;
            // Starting count before anything is typed; a 2-character closing text gives 140 - 2 =
            // 138.
            SetCharactersLeft(140 - MainController.Instance.GlobalConfiguration.EndString.Length);

            // Focus starts in the text box, so typing can begin at once.
            this.ActiveControl = this.tweetTextBox;
        }

        /// <summary>
        /// This method treats key events that are pressed when in
        /// the text area. It's used to call URLShortening when
        /// a textual entry has ended (the user has pressed space)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tweetTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Shortening on space needs the option turned on and a stored last bit.ly user. The
            // paste handler checks the controller's current bit.ly user instead.
            if (MainController.Instance.GlobalConfiguration.BitLyURLShortenerEnabled
                && MainController.Instance.GlobalConfiguration.LastBitLyLoggedInUser != null)
            {
                // KeyDown fires before the space reaches the text, so the caret still sits right
                // after the word that was just finished.
                if (e.KeyCode == Keys.Space)
                {
                    String word = this.GetPreviousContinuousString().Trim();

                    // ParseURL only accepts strings that System.Uri can build as absolute URIs, so
                    // "example.com" with no scheme is not treated as a link.
                    if (URLParser.ParseURL(word))
                    {
                        // Links already on the bit.ly host are not sent again. GetHost cannot
                        // return null here, because ParseURL has just succeeded on the same
                        // string.
                        if (!URLParser.GetHost(word).Equals("bit.ly"))
                        {
                            MainController.Instance.RequestURLShortening(word, this);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// This method replaces all appearances of oldURL in the text for newURL.
        /// </summary>
        /// <param name="oldURL"></param>
        /// <param name="newURL"></param>
        public void ReplaceURL(String oldURL, String newURL)
        {
            // The replacements are built on a copy of the text and assigned back once, at the end.
            String newString = this.tweetTextBox.Text;
            // The caret reference point is the end of the selection, so a selected range counts as
            // passed over.
            int selectionStart = this.tweetTextBox.SelectionStart + this.tweetTextBox.SelectionLength;

            // Net change in length from replacements that end at or before the caret, used to keep
            // the caret beside the same text.
            int offset = 0;

            // A match is any run of non-whitespace characters, so only a whole run equal to oldURL
            // is replaced.
            const String expression = @"(\S)+";
            Regex regexp = new Regex(expression);

            bool finished = false;
            // Each outer pass restarts the scan at index 0 and replaces at most one occurrence.
            // Passes repeat until a scan finds no more runs or its index reaches the end of the
            // text.
            while (!finished)
            {

                bool found = false;
                int textIndex = 0;
                while (!found)
                {
                    Match match = regexp.Match(newString, textIndex);
                    if (match.Success)
                    {//we found a match
                        if (match.Value.Equals(oldURL))
                        {//we found a match for the searched word
                            found = true;
                            newString = newString.Remove(match.Index, match.Length);
                            newString = newString.Insert(match.Index, newURL);
                            // Only replacements ending at or before the caret shift it. For
                            // example, a 20-character link becoming 14 characters adds -6 to
                            // offset.
                            if (!(match.Index + match.Length > selectionStart))
                            {
                                offset -= oldURL.Length;
                                offset += newURL.Length;
                            }
                        }
                        else
                        {//we'll continue looking for a match on the text
                            // The scan goes on from the end of the run that did not match.
                            textIndex = match.Index + match.Length;
                            if (textIndex >= newString.Length)
                            {
                                found = true;
                            }
                        }
                    }
                    else
                    {//we didn't find any match
                        finished = true;
                        found = true;
                    }
                }

                if (textIndex >= newString.Length)
                {
                    finished = true;
                }
            }
            // Assigning Text raises TextChanged, which also refreshes the character count.
            this.tweetTextBox.Text = newString;
            // The caret goes to the old selection end plus offset. A caret at 30 after one such
            // replacement goes to 30 - 6 = 24.
            this.tweetTextBox.SelectionStart = selectionStart + offset;
        }
        /// <summary>
        /// Treats clipboard copy events, and scans for pasted URLs.
        /// If the necessary settings are met, it will call the URL Shortening,
        /// which will replace the URLs pasted.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tweetTextBox_PasteEvent(object sender, ClipboardEventArgs e)
        {
            if (MainController.Instance.CurrentlyBitLyLoggedInUser != null && MainController.Instance.GlobalConfiguration.BitLyURLShortenerEnabled)
            {
                String clipboardText = e.ClipboardText;
                // Each line-break character becomes a space, so text pasted across lines splits
                // into separate words.
                clipboardText = clipboardText.Replace('\n', ' ');
                clipboardText = clipboardText.Replace('\r', ' ');
                // Runs of spaces give empty elements, and these are skipped below.
                String[] pastedElements = clipboardText.Split(new char[] { ' ' });

                foreach(String word in pastedElements){
                    if (!word.Trim().Equals(""))
                    {
                        if (URLParser.ParseURL(word))
                        {
                            if (!URLParser.GetHost(word).Equals("bit.ly"))
                            {
                                // A link that appears twice in the pasted text causes two separate
                                // shortening requests.
                                MainController.Instance.RequestURLShortening(word, this);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sets the label containing the characters left of the tweet.
        /// </summary>
        /// <param name="i"></param>
        private void SetCharactersLeft(int i)
        {
            // Two-line label: the count, then the closing text in quotes, or the NO_END_STRING
            // text when it is empty. The count goes negative once the text passes the limit.
            this.charactersLeftLabel.Text = Properties.Resources.CHARACTERS_LEFT + ": " + i.ToString()
                + "\n" +
                Properties.Resources.END_STRING + ": " + (MainController.Instance.GlobalConfiguration.EndString.Length == 0 ? Properties.Resources.NO_END_STRING : "\"" + MainController.Instance.GlobalConfiguration.EndString + "\"");
        }
        /// <summary>
        /// Processes a given key command. This method was overriden to close the window
        /// when the ESC key is pressed.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            try
            {
                // The key is taken from the message's WParam rather than keyData. After Close the
                // call still falls through to the base handler below.
                if (msg.WParam.ToInt32() == (int) Keys.Escape)
                {
                    this.Close();
                }
                else
                {
                    return base.ProcessCmdKey(ref msg, keyData);
                }
            }
            catch (Exception exception)
            {
                // Any failure while handling the key is shown in a message box, and the key still
                // goes to the base handler.
                MessageBox.Show("Key Overrided Events Error:" + exception.Message);
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
        /// <summary>
        /// The button was pressed, calling the Insert Tweet method on controller.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void insertButton_Click(object sender, EventArgs e)
        {
            // The text is passed exactly as it is shown; the closing text is not added here.
            MainController.Instance.InsertTweet(this.tweetTextBox.Text);
        }
        /// <summary>
        /// The button was pressed, calling Close method.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void closeButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Added as an event handler, it's used to remove \n and \r events from the text (to avoid multiple lines). 
        /// Also sets on the form the chracters left and the end string.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tweetTextBox_TextChanged(object sender, EventArgs e)
        {
            // The caret is saved because assigning Text moves it.
            int selectionStart = this.tweetTextBox.SelectionStart;

            // Each break character is replaced one for one, so the length stays the same and the
            // saved caret index still points at the same place. "\r\n" becomes two spaces.
            this.tweetTextBox.Text = this.tweetTextBox.Text.Replace('\n', ' ');
            this.tweetTextBox.Text = this.tweetTextBox.Text.Replace('\r', ' ');

            this.tweetTextBox.SelectionStart = selectionStart;

            // For example, 100 typed characters and a 10-character closing text give 140 - 100 -
            // 10 = 30.
            SetCharactersLeft(140 - this.tweetTextBox.Text.Length - MainController.Instance.GlobalConfiguration.EndString.Length);
        }
        /// <summary>
        /// Gets the word prior to the cursor in the text. Avoids the trimming.
        /// </summary>
        /// <returns></returns>
        private String GetPreviousContinuousString()
        {
            // Only spaces, '\n' and '\r' separate words here; tabs count as part of a word.
            int selectionStart = this.tweetTextBox.SelectionStart;

            int wordStart, i = selectionStart - 1;
            String oldString = this.tweetTextBox.Text;
            // Returns "" for empty text or a caret at index 0.
            if (oldString.Length == 0 || i < 0)
            {
                return "";
            }

            // Walks back from the character before the caret over separators. If only separators
            // lie before the caret, the result is "".
            while (oldString[i] == ' ' || oldString[i] == '\n' || oldString[i] == '\r')
            {
                i--;
                if (i == -1)
                {
                    return "";
                }
            }
            // Walks further back to the separator in front of the word. After the increment below,
            // wordStart holds the word's first index.
            for (wordStart = i; oldString[wordStart] != ' ' && oldString[wordStart]!='\n' && oldString[wordStart]!='\r'; )
            {
                wordStart--;
                if (wordStart == -1)
                {
                    break;
                }
            }
            wordStart++;

            // For "go abc" with the caret at 6: i is 5, wordStart stops at the space at 2 and
            // becomes 3, so Substring(3, 3) gives "abc".
            return oldString.Substring(wordStart, i - wordStart + 1);
        }
    }
}
