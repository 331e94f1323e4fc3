/*
 * Hosts a page-by-page wizard. The pages sit in a collection sorted by key, and the form shows one
 * page at a time in its content panel, with a column of links on the left (one per page) and Back,
 * Next and Cancel buttons. Next checks and saves the shown page, runs the three overridable hooks,
 * then loads the following key; Back and the links load an earlier key without saving.
 * LoadNextPage and the hooks take keys, while the link labels and the bold marker use position in
 * key order. LoadWizard must run after the pages are added, because it builds the links once from
 * them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LibPluginInterface;

namespace BomEasySettingWizard
{
    public delegate void WizardCompletedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// The wizard's pages by their Idx, in that order, with the page shown.
    /// </summary>
    public class WizardPageCollection : SortedDictionary<int, IWizardPage>
    {
        /// <summary>
        /// Set only by LoadNextPage here; it stays null until the first page loads, which makes
        /// both Can properties false.
        /// </summary>
        public IWizardPage CurrentPage { get; set; }

        /// <summary>
        /// Returns the page's position in key order, not its key, or -1 when the page is absent;
        /// for keys 10, 20, 30 the page at key 20 is at position 1.
        /// </summary>
        public int IndexOf(IWizardPage page)
        {
            return Values.ToList().IndexOf(page);
        }

        /// <summary>
        /// False on the last position, which is what turns the Next button into the finish button.
        /// </summary>
        public bool CanMoveNext => CurrentPage != null && IndexOf(CurrentPage) < Count - 1;

        public bool CanMovePrevious => CurrentPage != null && IndexOf(CurrentPage) > 0;

        /// <summary>
        /// First finds no match for a page that is not in the collection and throws
        /// InvalidOperationException.
        /// </summary>
        public int KeyOf(IWizardPage page)
        {
            return this.First(p => p.Value == page).Key;
        }
    }

    /// <summary>
    /// ウィザードの基本フォーム: ページ一覧のリンク、タイトル、ページ、戻る/次へ/キャンセル。
    /// </summary>
    public class WizardHost : Form
    {
        protected Panel contentPanel;
        protected Button btnNext;
        protected Button btnPrevious;
        protected Button btnCancel;
        private readonly Panel sequencePanel;
        private readonly Label titleLabel;
        private readonly Label subTitleLabel;

        /// <summary>ページ一覧のリンク (ページの位置ごと)</summary>
        protected Dictionary<int, LinkLabel> _sequenceLabels = new Dictionary<int, LinkLabel>();

        public WizardHost()
        {
            this.WizardPages = new WizardPageCollection();
            // btnNext gets no text in the constructor; UpdateNavigation picks NextText or
            // FinishText once a page loads, so either can be changed before LoadWizard.
            this.NextText = "次へ >";
            this.FinishText = "完了";
            this.ClientSize = new Size(812, 573);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;

            // The layout has a 60-pixel header across the top and a 160-pixel link column on the
            // left, with the content panel filling the rest above the button row at y 535.
            var header = new Panel { Location = new Point(0, 0), Size = new Size(812, 60), BackColor = SystemColors.Window, Name = "headerPanel" };
            this.titleLabel = new Label { Location = new Point(170, 8), AutoSize = true, Font = new Font(Font, FontStyle.Bold), Name = "titleLabel" };
            this.subTitleLabel = new Label { Location = new Point(185, 32), AutoSize = true, Name = "subTitleLabel" };
            header.Controls.Add(this.titleLabel);
            header.Controls.Add(this.subTitleLabel);
            this.sequencePanel = new Panel { Location = new Point(0, 60), Size = new Size(160, 463), BackColor = SystemColors.ControlLight, Name = "sequencePanel" };
            this.contentPanel = new Panel { Location = new Point(160, 60), Size = new Size(652, 463), Name = "contentPanel" };
            this.btnPrevious = new Button { Location = new Point(480, 535), Size = new Size(100, 25), Text = "< 戻る", Name = "btnPrevious" };
            this.btnNext = new Button { Location = new Point(585, 535), Size = new Size(100, 25), Name = "btnNext" };
            this.btnCancel = new Button { Location = new Point(700, 535), Size = new Size(100, 25), Text = "キャンセル", Name = "btnCancel" };
            this.btnPrevious.Click += (s, e) => this.MovePrevious();
            this.btnNext.Click += (s, e) => this.MoveNext();
            // Cancel goes through the virtual handler, whose default closes the form without
            // raising WizardCompleted.
            this.btnCancel.Click += (s, e) => this.btnCancel_Click(s, e);
            this.Controls.AddRange(new Control[] { header, this.sequencePanel, this.contentPanel, this.btnPrevious, this.btnNext, this.btnCancel });
        }

        public WizardPageCollection WizardPages { get; private set; }

        public string NextText { get; set; }

        public string FinishText { get; set; }

        public event WizardCompletedEventHandler WizardCompleted;

        /// <summary>最初のページを表示する</summary>
        public void LoadWizard()
        {
            // With no pages, no links are built and nothing is shown.
            if (WizardPages.Count == 0)
            {
                return;
            }

            InitSequenceLabels();
            // SortedDictionary yields the smallest key first, and -1 stands for no previous page.
            LoadNextPage(WizardPages.First().Key, -1, false);
        }

        /// <summary>Shows the page of that Idx in place of the current one.</summary>
        public virtual void LoadNextPage(int pageIndex, int previousPageIndex, bool savePreviousPage)
        {
            // pageIndex is a key; an absent key throws KeyNotFoundException before anything on
            // screen changes.
            IWizardPage page = WizardPages[pageIndex];
            contentPanel.Controls.Clear();
            page.Content.Dock = DockStyle.Fill;
            contentPanel.Controls.Add(page.Content);
            // CurrentPage is set before page.Load and before the link and button updates, which
            // both read it.
            WizardPages.CurrentPage = page;
            titleLabel.Text = page.Title;
            subTitleLabel.Text = page.SubTitle;
            page.Load();
            SequenceDrawStrings(WizardPages.IndexOf(page));
            UpdateNavigation();
        }

        /// <summary>前のページ (previousPageIndex) を離れる時の処理</summary>
        public virtual void PreviousPageAction(int previousPageIndex)
        {
        }

        /// <summary>次のページ (pageIndex) を表示する前の処理</summary>
        public virtual void NextPageAction(int pageIndex)
        {
        }

        /// <summary>次のページ (pageIndex) へ進む直前の処理</summary>
        public virtual void JustBeforeNextPageAction(int pageIndex)
        {
        }

        protected virtual bool CheckPageIsValid()
        {
            // With no page shown the check passes; otherwise the page's IsValid decides whether
            // Next does anything.
            return WizardPages.CurrentPage == null || WizardPages.CurrentPage.IsValid;
        }

        protected virtual void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        public virtual void UpdateNavigation()
        {
            btnPrevious.Enabled = WizardPages.CanMovePrevious;
            btnNext.Text = WizardPages.CanMoveNext ? NextText : FinishText;
        }

        /// <summary>次へ: 最後のページでは完了</summary>
        public void MoveNext()
        {
            // An invalid page blocks both moving on and finishing.
            if (!CheckPageIsValid())
            {
                return;
            }

            if (!WizardPages.CanMoveNext)
            {
                // Finishing leaves the last page shown and does not call its Save.
                WizardCompleted?.Invoke(this, EventArgs.Empty);
                return;
            }

            // Example: with keys 10, 20, 30 and key 20 shown, previous is 20 and next is
            // Keys.ElementAt(2), which is 30.
            int previous = WizardPages.KeyOf(WizardPages.CurrentPage);
            int next = WizardPages.Keys.ElementAt(WizardPages.IndexOf(WizardPages.CurrentPage) + 1);
            // The page is saved first, then the hooks run in the order leave, just-before, next,
            // and only then is the next page loaded.
            WizardPages.CurrentPage.Save();
            PreviousPageAction(previous);
            JustBeforeNextPageAction(next);
            NextPageAction(next);
            LoadNextPage(next, previous, true);
        }

        public void MovePrevious()
        {
            // Going back skips validation and Save.
            if (!WizardPages.CanMovePrevious)
            {
                return;
            }

            int current = WizardPages.KeyOf(WizardPages.CurrentPage);
            LoadNextPage(WizardPages.Keys.ElementAt(WizardPages.IndexOf(WizardPages.CurrentPage) - 1), current, false);
        }

        /// <summary>ページ一覧のリンクを作り直す</summary>
        protected void InitSequenceLabels()
        {
            sequencePanel.Controls.Clear();
            _sequenceLabels.Clear();
            int position = 0;
            foreach (IWizardPage page in WizardPages.Values)
            {
                // Each loop pass gets its own copy, so the lambda sees this label's position and
                // not the counter's final value after position++.
                int target = position;
                var label = new LinkLabel { Text = page.Title, Location = new Point(10, 15 + (position * 25)), AutoSize = true };
                // A link goes back to an earlier page.
                label.LinkClicked += (s, e) =>
                {
                    // Clicks on the current page or a later one do nothing; going back this way
                    // runs no Save or hooks, the same as Back.
                    if (target < WizardPages.IndexOf(WizardPages.CurrentPage))
                    {
                        LoadNextPage(WizardPages.Keys.ElementAt(target), WizardPages.KeyOf(WizardPages.CurrentPage), false);
                    }
                };
                // Labels are keyed by position 0, 1, 2 in key order, which matches what IndexOf
                // passes to SequenceDrawStrings.
                _sequenceLabels.Add(position++, label);
                sequencePanel.Controls.Add(label);
            }
        }

        /// <summary>表示中のページ (位置) を太字にする</summary>
        protected void SequenceDrawStrings(int position)
        {
            foreach (KeyValuePair<int, LinkLabel> kvp in _sequenceLabels)
            {
                // A position of -1 leaves every label regular; each call makes new Font objects
                // from the form's font.
                kvp.Value.Font = new Font(Font, kvp.Key == position ? FontStyle.Bold : FontStyle.Regular);
            }
        }

        protected void DisableAllLinkLabels()
        {
            // The labels stay disabled until InitSequenceLabels builds new ones, which start
            // enabled.
            foreach (LinkLabel label in _sequenceLabels.Values)
            {
                label.Enabled = false;
            }
        }
    }
}
