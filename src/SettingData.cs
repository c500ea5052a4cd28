/*
 * Settings read from setting.xml by XmlSerializer. Public get/set properties and field
 * initializers supply the defaults, so an element missing from the file keeps its default value.
 */
using System;
using System.IO;

namespace AwesomeClip {
    //設定情報（setting.xml）
    public class SettingData {
        //履歴・定型文・操作記録の保存先
        string _settingPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "history");
        /// <summary>
        /// Defaults to a "history" folder beside the executable; MainForm creates it when it is
        /// missing.
        /// </summary>
        public string SettingPath {
            get { return _settingPath; }
            set { _settingPath = value; }
        }

        //履歴の最大件数
        int _historyMax = 50;
        /// <summary>
        /// With 2, copying alpha, beta and gamma keeps only gamma and alpha.
        /// </summary>
        public int HistoryMax {
            get { return _historyMax; }
            set { _historyMax = value; }
        }

        //メニューに表示するラベルの最大文字数
        int _menuLetterMax = 30;
        /// <summary>
        /// With 30, a 40-character entry shows as "1: " plus its first 30 characters.
        /// </summary>
        public int MenuLetterMax {
            get { return _menuLetterMax; }
            set { _menuLetterMax = value; }
        }

        //メニューに表示する履歴の最大件数
        int _menuShowMax = 50;
        public int MenuShowMax {
            get { return _menuShowMax; }
            set { _menuShowMax = value; }
        }

        //メニュー直下に表示する履歴の件数
        int _menuRootShow = 10;
        /// <summary>
        /// With 10, the first ten entries sit directly in the menu and the rest go into groups such
        /// as " 11 - 20".
        /// </summary>
        public int MenuRootShow {
            get { return _menuRootShow; }
            set { _menuRootShow = value; }
        }

        //メニューにサムネイルを表示しない
        bool _notShowIconInMenu = false;
        /// <summary>
        /// Negated flags like this one default to false, so thumbnails are shown unless the file
        /// turns them off.
        /// </summary>
        public bool NotShowIconInMenu {
            get { return _notShowIconInMenu; }
            set { _notShowIconInMenu = value; }
        }

        //メニューに定型文を表示する
        bool _snippetShowInMenu = true;
        public bool SnippetShowInMenu {
            get { return _snippetShowInMenu; }
            set { _snippetShowInMenu = value; }
        }

        //メニューに操作記録を表示する
        bool _macroShowInMenu = true;
        public bool MacroShowInMenu {
            get { return _macroShowInMenu; }
            set { _macroShowInMenu = value; }
        }

        //スライダーに履歴を表示しない
        bool _notShowHistoryInSlider = false;
        public bool NotShowHistoryInSlider {
            get { return _notShowHistoryInSlider; }
            set { _notShowHistoryInSlider = value; }
        }

        //スライダーに定型文を表示しない
        bool _notShowSnippetInSlider = false;
        public bool NotShowSnippetInSlider {
            get { return _notShowSnippetInSlider; }
            set { _notShowSnippetInSlider = value; }
        }

        //スライダーに表示する最大件数
        int _sliderShowMax = 10;
        public int SliderShowMax {
            get { return _sliderShowMax; }
            set { _sliderShowMax = value; }
        }

        //スライダーの位置（0:下 1:上 2:左 3:右 4:中央）
        int _sliderPos = 0;
        /// <summary>
        /// Codes outside 0-4 have no meaning listed here.
        /// </summary>
        public int SliderPos {
            get { return _sliderPos; }
            set { _sliderPos = value; }
        }

        //スライダーの大きさ（0-2）
        int _sliderSize = 0;
        public int SliderSize {
            get { return _sliderSize; }
            set { _sliderSize = value; }
        }
    }
}
