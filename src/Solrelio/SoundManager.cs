/*
 * Maps game events to sound effect names and plays them through AudioManager.Instance.PlaySe. Each
 * public method stores a name in the name field and then calls _play, which skips an empty name;
 * an unknown play id returns without playing and leaves the previous name in place.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Solrelio
{
    public class SoundManager : ManagerBase<SoundManager>
    {
        /// <summary>
        /// This field hides the inherited Component name, so name inside this class means the sound
        /// and not the GameObject's name.
        /// </summary>
        private string name = string.Empty;

        /// <summary>
        /// Plays any name as given; an empty string plays nothing.
        /// </summary>
        public void directPlay(string _name)
        {
            this.name = _name;
            this._play();
        }

        void _play()
        {
            if (name == string.Empty) return;

            AudioManager.Instance.PlaySe(name);
        }
        public void play(string _id) {
            // Within a case only the last assignment before break reaches _play, e.g. "get2" plays
            // IMPACT_Brick_vs_Brick_RR2_mono.
            switch (_id)
            {
                case "dialog":
                    name = "ui_menu_button_scroll_01";
                    name = "PUZZLE_Success_Guitar_2_Three_Note_Dry_stereo";
                    break;
                case "panel_open":
                    name = "SUCCESS TUNE Happy Sticks Short 01";
                    name = "FABRIC_Movement_Fast_03_mono";
                    break;
                case "get1":
                    name = "BODY_Sniff_Short_mono";
                    name = "BUTTON_Light_Switch_01_stereo";
                    name = "UI_Click_Tap_Dirty_mono";
                    break;
                case "get2":
                    name = "POP Brust 02";
                    name = "UI_Click_Tap_Dirty_mono";
                    name = "GLASS_Fragment_05_mono";
                    name = "IMPACT_Brick_vs_Brick_RR2_mono";
                    break;
                case "offer":
                    name = "ui_menu_popup_message_05";
                    name = "PUZZLE_Success_Harp_Three_Note_Bright_Wet_stereo";
                    break;
                case "order":
                    name = "PUZZLE_Success_Violin_Pizzicato_Three_Note_Dark_Wet_stereo";
                    break;
                case "foot":
                    name = "footstep_concrete_land_05";
                    break;
                case "building":
                    name = "Bodhran_05(100BPM)";
                    break;
                default:
                    return;
            }
            this._play();
        }

        /// <summary>
        /// 資材を増やす
        /// </summary>
        public void getMaterial(int amount)
        {
            // The thresholds are 10 and up, 3 to 9, and everything below 3, including zero or
            // negative amounts; e.g. 5 picks coin03.
            if (amount >= 10)
            {
                name = "coin05";
            }
            else if (amount >= 3)
            {
                name = "coin03";
            }
            else
            {
                name = "coin01";
            }
            this._play();
        }

        /// <summary>
        /// レベルアップ
        /// </summary>
        public void levelup(int level)
        {
            // The branches are level 3 and up, exactly 2, and every other value, including 0 or
            // negatives, in the last branch.
            if (level >= 3)
            {
                name = "SUCCESS CHEERS Win Cute Vocal Chime 02";
            }
            else if (level == 2)
            {
                name = "Item5A";
            }
            else
            {
                name = "Item1A";
            }
            this._play();
        }

    }
}
