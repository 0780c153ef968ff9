/*
 * Holds every saved setting and builds the one-tab options menu that edits them. The constructor
 * binds two global switches, a toggle and a value for each of five community names and eight
 * slugcat names, and two strings remembering which entry each combo box shows. ConstantReputation
 * slot i matches creturelist[i], and InitialReputation slot i matches slugcatlist[i];
 * ReputationControl reads them by those positions. Initialize places all sliders and checkboxes of
 * a group at one spot and shows only the selected pair, and each combo box's change handler swaps
 * which pair is visible.
 */
using System;
using BepInEx;
using BepInEx.Logging;
using Menu.Remix.MixedUI;
using MoreSlugcats;
using On;
using UnityEngine;

namespace renlenor
{
    class ReputationControlOptions : OptionInterface
    {
        public readonly Configurable<bool> EnableFriendlyMod;
        public readonly Configurable<bool> Artificer;
        /// <summary>
        /// Integer slider values from -10 to 10; readers divide by 10, so they act as likes from
        /// -1.0 to 1.0.
        /// </summary>
        public readonly Configurable<int>[] ConstantReputation_value;
        public readonly Configurable<bool>[] ConstantReputation;
        /// <summary>
        /// Saves which community name the constant-reputation combo box last showed, so the menu
        /// reopens on it.
        /// </summary>
        public readonly Configurable<string> ComboConstantReputation;
        public readonly Configurable<int>[] InitialReputation_value;
        public readonly Configurable<bool>[] InitialReputation;
        public readonly Configurable<string> ComboInitialReputation;

        private OpCheckBox _checkBoxEnableFriendlyMod;
        private OpCheckBox _checkBoxArtificer;
        private OpComboBox _ComboBoxConstantReputation;
        private OpCheckBox[] _checkBoxConstantReputation;
        private OpSlider[] _SliderConstantReputation;
        private OpComboBox _ComboBoxInitialReputation;
        private OpCheckBox[] _checkBoxInitialReputation;
        private OpSlider[] _SliderInitialReputation;
        /// <summary>
        /// Order matters: index 0 must stay Scavengers because the per-scavenger like hook reads
        /// slot 0, and the length must stay 5 to match the loops over the arrays.
        /// </summary>
        public string[] creturelist;
        /// <summary>
        /// Compared with the save state's name value when default alignments load; its 8 entries
        /// line up with the initial-reputation arrays.
        /// </summary>
        public string[] slugcatlist;
        /// <summary>
        /// Index of the constant-reputation pair now visible; the change handler hides this pair
        /// before showing the new one.
        /// </summary>
        private int focusIndex = 0;
        private int focusSlugIndex = 0;
        private ManualLogSource _log;
        private readonly int height = 30;

        public ReputationControlOptions(ManualLogSource log)
        {
            _log = log;
            EnableFriendlyMod = config.Bind<bool>("Friendly", false);
            Artificer = config.Bind<bool>("Artificer", true);
            ComboConstantReputation = config.Bind<string>("combofoucs", "Scavengers");
            _SliderConstantReputation = new OpSlider[5];
            _checkBoxConstantReputation = new OpCheckBox[5];
            ConstantReputation = new Configurable<bool>[5];
            ConstantReputation_value = new Configurable<int>[5];


            for (int i = 0; i < 5; i++)
            {
                // The key string identifies the saved value, so renaming a key leaves earlier
                // saves unread; the default 10 becomes 1.0 once divided by 10.
                ConstantReputation_value[i] = config.Bind<int>($"ConstantReputation_value{i}", 10);
                ConstantReputation[i] = config.Bind<bool>($"ConstantReputation{i}", false);
                
            }
            ComboInitialReputation = config.Bind<string>("initialcombofoucs", "White");
            _SliderInitialReputation = new OpSlider[8];
            _checkBoxInitialReputation = new OpCheckBox[8];
            InitialReputation = new Configurable<bool>[8];
            InitialReputation_value = new Configurable<int>[8];
            for (int i = 0; i < 8; i++)
            {
                InitialReputation_value[i] = config.Bind<int>($"InitialReputation_value{i}", 10);
                InitialReputation[i] = config.Bind<bool>($"InitialReputation{i}", false);

            }
            creturelist = new string[] { "Scavengers", "Lizards", "Cicadas", "GarbageWorms", "JetFish" };
            slugcatlist = new string[] { "White", "Yellow", "Red", "Rivulet", "Artificer", "Saint", "Spear", "Gourmand" };
        }

        public override void Initialize()
        {
            base.Initialize();

            var opTab = new OpTab(this, "Options");


            this.Tabs = new[] { opTab };

            _checkBoxArtificer = new OpCheckBox(Artificer, new Vector2(220, 450));
            _checkBoxEnableFriendlyMod = new OpCheckBox(EnableFriendlyMod, new Vector2(220, 420));
            for (int i = 0; i < 5; i++)
            {
                // All five pairs share one position and start hidden; only the focused pair is
                // shown below, so one pair occupies the spot at a time.
                _SliderConstantReputation[i] = new OpSlider(ConstantReputation_value[i], new Vector2(270, 345), 1, false);
                _checkBoxConstantReputation[i] = new OpCheckBox(ConstantReputation[i], new Vector2(220, 350));
                // The range is set after construction, bounding the slider at -10 to 10.
                _SliderConstantReputation[i].min = -10;
                _SliderConstantReputation[i].max = 10;
                _SliderConstantReputation[i].Hide();
                _checkBoxConstantReputation[i].Hide();

            }
            // The saved pick's slot (0 if unknown) is shown first, and focusIndex records it.
            focusIndex = Math.Max(0, Array.IndexOf(creturelist, ComboConstantReputation.Value));
            _SliderConstantReputation[focusIndex].Show();
            _checkBoxConstantReputation[focusIndex].Show();
            // Bound to the saved string, so choosing an entry both persists it and raises the
            // handler that swaps the visible pair.
            _ComboBoxConstantReputation = new OpComboBox(ComboConstantReputation, new Vector2(20, 350), 150, creturelist);
            _ComboBoxConstantReputation.OnChange += this._ComboBoxConstantReputation_OnChange;
            for (int i = 0; i < 8; i++)
            {
                _SliderInitialReputation[i] = new OpSlider(InitialReputation_value[i], new Vector2(270, 275), 1, false);
                _checkBoxInitialReputation[i] = new OpCheckBox(InitialReputation[i], new Vector2(220, 280));
                _SliderInitialReputation[i].min = -10;
                _SliderInitialReputation[i].max = 10;
                _SliderInitialReputation[i].Hide();
                _checkBoxInitialReputation[i].Hide();

            }
            focusSlugIndex = Math.Max(0, Array.IndexOf(slugcatlist, ComboInitialReputation.Value));
            _SliderInitialReputation[focusSlugIndex].Show();
            _checkBoxInitialReputation[focusSlugIndex].Show();
            _ComboBoxInitialReputation = new OpComboBox(ComboInitialReputation, new Vector2(20, 280), 150, slugcatlist);
            _ComboBoxInitialReputation.OnChange += this._ComboBoxInitialReputation_OnChange;

            // The looped AddItems calls below put every hidden pair on the tab as well, so Show
            // and Hide only toggle visibility.
            opTab.AddItems(new OpLabel(10f, 540f, "Reputation Control", true) { alignment = FLabelAlignment.Left }
            );
            opTab.AddItems(new OpLabel(new Vector2(10f, 450f), new Vector2(200, 24), "Artificer Reputation Change", FLabelAlignment.Left),_checkBoxArtificer);
            opTab.AddItems(new OpLabel(new Vector2(10f, 420f), new Vector2(200, 24), "Friendly Scavenger(lock reputation)", FLabelAlignment.Left), _checkBoxEnableFriendlyMod);
            opTab.AddItems(new OpLabel(new Vector2(10f, 380f), new Vector2(200, 24), "Constant Reputation(-10 ~ 10)", FLabelAlignment.Left), _ComboBoxConstantReputation);
            for (int i = 0;i< 5;i++)opTab.AddItems(_SliderConstantReputation[i], _checkBoxConstantReputation[i]);
            opTab.AddItems(new OpLabel(new Vector2(10f, 310f), new Vector2(200, 24), "Initial Scavengers Reputation(-10 ~ 10)", FLabelAlignment.Left), _ComboBoxInitialReputation);
            for (int i = 0; i < 8; i++) opTab.AddItems(_SliderInitialReputation[i], _checkBoxInitialReputation[i]);
        }

        private void _ComboBoxInitialReputation_OnChange()
        {
            // An unknown value falls back to the first entry, and the box is reset to show it.
            int index = Array.IndexOf(slugcatlist, _ComboBoxInitialReputation.value);
            if (index == -1)
            {
                index = 0;
                _ComboBoxInitialReputation.value = slugcatlist[0];
            }
            // The old pair is hidden before the new one is shown; picking the same entry again
            // gives index equal to focusSlugIndex, and the pair ends up visible.
            _SliderInitialReputation[focusSlugIndex].Hide();
            _checkBoxInitialReputation[focusSlugIndex].Hide();
            _SliderInitialReputation[index].Show();
            _checkBoxInitialReputation[index].Show();
            focusSlugIndex = index;
        }

        private void _ComboBoxConstantReputation_OnChange()
        {
            int index = Array.IndexOf(creturelist, _ComboBoxConstantReputation.value);
            if (index == -1)
            {
                index = 0;
                _ComboBoxConstantReputation.value = creturelist[0];
            }
            // Example: moving from Lizards to JetFish hides pair 1, shows pair 4 and sets
            // focusIndex to 4.
            _SliderConstantReputation[focusIndex].Hide();
            _checkBoxConstantReputation[focusIndex].Hide();
            _SliderConstantReputation[index].Show();
            _checkBoxConstantReputation[index].Show();
            focusIndex = index;
        }

        public override void Update()
        {
            base.Update();
        }

    }
}
