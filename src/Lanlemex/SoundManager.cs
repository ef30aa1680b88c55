/*
 * Plays sound effects by turning game event ids into clip names and sending each clip either to
 * Android native audio or to AudioManager. The entry points set the shared name field and then
 * call _play, so whatever name holds at that moment is what sounds. On Android, Start loads every
 * listed clip into a native pool and keeps the ids in dic, and OnApplicationQuit unloads them and
 * releases the pool. Nothing plays while the stored SOUND_ON flag is off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Lanlemex
{
    public class SoundManager : ManagerBase<SoundManager>
    {
        /// <summary>
        /// The clip picked by the latest call; an empty string means silence.
        /// </summary>
        private string name = string.Empty;
        /// <summary>
        /// Maps each clip name to the id that AndroidNativeAudio.load returned; it is filled only
        /// on Android.
        /// </summary>
        private Dictionary<string, int> dic = new Dictionary<string, int>();
        
        /// <summary>
        /// Clips playable through native audio, loaded from path + name + ".ogg", e.g. "Android
        /// Native Audio/catch.ogg". Names must be unique because Start adds them with
        /// Dictionary.Add, which throws on a repeat. A clip missing here, like "clean_up01" or
        /// "POP_Mouth_mono_1.6", always goes to AudioManager.
        /// </summary>
        private List<string> AndroidNativeList = new List<string>()
        {
            "bubble_effect_03",
            "catch",
            "clapping-hands1",
            "Item5A",
            "levelup",
            "po_blue",
            "po_green",
            "po_red",
            "POP_Mouth_mono_0.6",
            "POP_Mouth_mono_0.7",
            "POP_Mouth_mono_0.8",
            "POP_Mouth_mono_0.9",
            "POP_Mouth_mono_1.1",
            "POP_Mouth_mono_1.2",
            "POP_Mouth_mono_1.3",
            "POP_Mouth_mono_1.4",
            "POP_Mouth_mono_1.5",
            "POP_Mouth_mono",
            "PUZZLE_Success_Guitar_2_Very_Fast_Three_Note_Delay_stereo",
            "PUZZLE_Success_Harp_Three_Note_Bright_Wet_stereo",
            "PUZZLE_Success_Harp_Three_Note_Fast_Wet_stereo",
            "PUZZLE_Success_Violin_Pizzicato_Three_Note_Bright_Wet_stereo",
            "UI_Beep_Single_Clean_Smoth_stereo",
            "UI_Beep_Single_Clean_stereo",
            "ui_menu_button_click_04",
            "collect_item_sparkle_pop_02",
            "collect_item_sparkle_pop_06",
            "SUCCESS CHIME Bells Sparkle Tune Short 05",
            "collectable_item_bonus_03",
        };
        
        void Start()
        {
            if (GameUtil.isAndroid())
            {
                AndroidNativeAudio.makePool();
                
                string path = "Android Native Audio/";
                string ext = ".ogg";
                
                foreach (var name in AndroidNativeList)
                {
                    dic.Add(name, AndroidNativeAudio.load(path + name + ext));
                }
            }
        }

        /// <summary>
        /// Unloads each loaded id before releasing the pool that Start made.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (GameUtil.isAndroid())
            {
                foreach (var name in AndroidNativeList)
                {
                    AndroidNativeAudio.unload(dic[name]);
                }

                AndroidNativeAudio.releasePool();
            }
        }
        
        /// <summary>
        /// Reads the SOUND_ON flag on each call that has a name, so toggling it takes effect at
        /// once. On Android the name is matched against the native list by linear search.
        /// </summary>
        private void _play()
        {
            if (name == string.Empty)
            {
                return;
            }
            
            if (SaveWrapper.getBool(KeyDefine.SOUND_ON))
            {
                if (GameUtil.isAndroid())
                {
                    string sName = string.Empty;
                    foreach (var androidSound in AndroidNativeList)
                    {
                        if (name == androidSound)
                        {
                            sName = androidSound;
                            break;
                        }
                    }

                    // Inside the editor, listed clips still go through AudioManager instead of
                    // native audio.
                    if (sName != string.Empty && !GameUtil.isEditor())
                    {
                        AndroidNativeAudio.play(dic[sName]);
                    }
                    else
                    {
                        AudioManager.Instance.PlaySe(name);
                    }
                }
                else
                {
                    AudioManager.Instance.PlaySe(name);
                }
            }
        }
        
        public void directPlay(string _name)
        {
            name = _name;
            _play();
        }

        /// <summary>
        /// A coroutine, so it runs only when passed to StartCoroutine. With count 3 and interval
        /// 0.05 it calls play three times, 0.05 s apart, and ends 0.15 s after starting. sound_name
        /// must be an event id that play knows, or each step is silent.
        /// </summary>
        public IEnumerator rapidSound (string sound_name,int count,float interval=0.05f)
        {
            if (count <= 0)
            {
                yield break;
            }

            for (var i = 0; i < count; ++i)
            {
                play(sound_name);
                yield return new WaitForSeconds(interval);
            }
        }

        /// <summary>
        /// Builds the clip from the id, e.g. "red" gives "po_red", one of the native clips.
        /// </summary>
        public void materialAppear(string _id)
        {
            name = "po_" + _id;
            _play();
        }

        /// <summary>
        /// Maps an event id to a clip. Ids mapped to an empty name, such as "aaa_dialog", reach
        /// _play and stay silent. An unknown id returns before _play and leaves name unchanged,
        /// while "material_recieved" hands off to matching, which picks its own clip.
        /// </summary>
        public void play(string _id)
        {
            switch (_id)
            {
                case "levelup":
                    name = "levelup";
                    break;
                case "catch":
                case "sound_on":
                    name = "catch";
                    break;
                case "put":
                    name = "UI_Beep_Single_Clean_stereo";
                    break;
                case "material_recieved":
                    matching();
                    return;
                case "rotate":
                    name = "UI_Beep_Single_Clean_Smoth_stereo";
                    break;
                case "merge_start":
                    name = "bubble_effect_03";
                    break;
                case "merge_end":
                    name = "PUZZLE_Success_Harp_Three_Note_Bright_Wet_stereo";
                    break;
                case "aaa_dialog":
                    name = string.Empty;
                    break;
                case "revival_dialog":
                case "tutorial_dialog":
                    name = "ui_menu_button_click_04";
                    break;
                case "clean_up01":
                    name = "clean_up01";
                    break;
                case "clean_up02":
                    name = "clean_up02";
                    break;
                case "clean_up03":
                    name = "clean_up03";
                    break;
                case "clean_up_start":
                    name = string.Empty;
                    break;
                case "clean_up_end":
                    name = string.Empty;
                    break;

                case "get_gem_single":
                    name = "collect_item_sparkle_pop_02";
                    break;
                case "get_gem_double":
                    name = "collect_item_sparkle_pop_06";
                    break;
                case "get_gem_dialog":
                    name = "collectable_item_bonus_03";
                    break;

                case "gift_appear":
                    name = "SUCCESS CHIME Bells Sparkle Tune Short 05";
                    break;

                default:
                    return;
            }
            
            _play();
        }

        public void gift(string sound_name)
        {
            switch (sound_name)
            {
                case "splash":
                    name = "Item5A"; 
                    break;
                
                case "confetti":
                    name = "clapping-hands1"; 
                    break;
            }

            _play();
        }
        
        public void matching()
        {
            // Random.Range with ints excludes the upper bound, so rand is 1 to 9 and cases 0 and
            // 10 of _setMouthSound are never reached from here.
            var rand = Random.Range(1, 10);
            _setMouthSound(rand);
            _play();
        }

        /// <summary>
        /// Index 4 and any value outside 0 to 10 give the plain "POP_Mouth_mono".
        /// </summary>
        private void _setMouthSound(int index = 4) //기본값 4
        {
            switch (index)
            {
                case 0:
                    name = "POP_Mouth_mono_0.6";
                    break;
                case 1:
                    name = "POP_Mouth_mono_0.7";
                    break;
                case 2:
                    name = "POP_Mouth_mono_0.8";
                    break;
                case 3:
                    name = "POP_Mouth_mono_0.9";
                    break;
                case 4:
                    name = "POP_Mouth_mono";
                    break;
                case 5:
                    name = "POP_Mouth_mono_1.1";
                    break;
                case 6:
                    name = "POP_Mouth_mono_1.2";
                    break;
                case 7:
                    name = "POP_Mouth_mono_1.3";
                    break;
                case 8:
                    name = "POP_Mouth_mono_1.4";
                    break;
                case 9:
                    name = "POP_Mouth_mono_1.5";
                    break;
                case 10:
                    name = "POP_Mouth_mono_1.6";
                    break;
                default:
                    name = "POP_Mouth_mono";
                    break;
            }
        }
        
        /// <summary>
        /// A count of 1 or less plays nothing; 2 plays the harp clip and 3 or more the violin clip,
        /// e.g. 5 gives violin.
        /// </summary>
        public void combo(int count)
        {
            if (count <= 1)
            {
                return;
            }

            if (count >= 3)
            {
                name = "PUZZLE_Success_Violin_Pizzicato_Three_Note_Bright_Wet_stereo";
            }
            else if (count >= 2)
            {
                name = "PUZZLE_Success_Harp_Three_Note_Fast_Wet_stereo";
            }
            
            _play();
        }
    }
}
