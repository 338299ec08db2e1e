namespace Eclipse.Logbook {
    
    
    /// <summary>
    ///  Contains all application-defined resources and makes those resources accessible to code that can interpret Android resource references.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public class Resource {
        
        static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        public static void UpdateIdValues() {
            global::Eclipse.Logbook.Platform.Resource.String.ApplicationName = global::Eclipse.Logbook.Resource.String.ApplicationName;
            global::Eclipse.Logbook.Platform.Resource.String.Hello = global::Eclipse.Logbook.Resource.String.Hello;
            global::Eclipse.Logbook.Platform.Resource.String.library_name = global::Eclipse.Logbook.Resource.String.library_name;
        }
        
        public class Animation {
            
            // aapt resource value: 0x7f040000
            public const int abc_fade_in = 2130968576;
            
            // aapt resource value: 0x7f040001
            public const int abc_fade_out = 2130968577;
            
            // aapt resource value: 0x7f040002
            public const int abc_slide_in_bottom = 2130968578;
            
            // aapt resource value: 0x7f040003
            public const int abc_slide_in_top = 2130968579;
            
            // aapt resource value: 0x7f040004
            public const int abc_slide_out_bottom = 2130968580;
            
            // aapt resource value: 0x7f040005
            public const int abc_slide_out_top = 2130968581;
            
            static Animation() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Animation() {
            }
        }
        
        public class Attribute {
            
            // aapt resource value: 0x7f01001b
            public const int actionBarDivider = 2130771995;
            
            // aapt resource value: 0x7f01001c
            public const int actionBarItemBackground = 2130771996;
            
            // aapt resource value: 0x7f01001a
            public const int actionBarSize = 2130771994;
            
            // aapt resource value: 0x7f010018
            public const int actionBarSplitStyle = 2130771992;
            
            // aapt resource value: 0x7f010017
            public const int actionBarStyle = 2130771991;
            
            // aapt resource value: 0x7f010014
            public const int actionBarTabBarStyle = 2130771988;
            
            // aapt resource value: 0x7f010013
            public const int actionBarTabStyle = 2130771987;
            
            // aapt resource value: 0x7f010015
            public const int actionBarTabTextStyle = 2130771989;
            
            // aapt resource value: 0x7f010019
            public const int actionBarWidgetTheme = 2130771993;
            
            // aapt resource value: 0x7f010022
            public const int actionButtonStyle = 2130772002;
            
            // aapt resource value: 0x7f010053
            public const int actionDropDownStyle = 2130772051;
            
            // aapt resource value: 0x7f01005a
            public const int actionLayout = 2130772058;
            
            // aapt resource value: 0x7f01001d
            public const int actionMenuTextAppearance = 2130771997;
            
            // aapt resource value: 0x7f01001e
            public const int actionMenuTextColor = 2130771998;
            
            // aapt resource value: 0x7f010048
            public const int actionModeBackground = 2130772040;
            
            // aapt resource value: 0x7f010047
            public const int actionModeCloseButtonStyle = 2130772039;
            
            // aapt resource value: 0x7f01004a
            public const int actionModeCloseDrawable = 2130772042;
            
            // aapt resource value: 0x7f01004c
            public const int actionModeCopyDrawable = 2130772044;
            
            // aapt resource value: 0x7f01004b
            public const int actionModeCutDrawable = 2130772043;
            
            // aapt resource value: 0x7f010050
            public const int actionModeFindDrawable = 2130772048;
            
            // aapt resource value: 0x7f01004d
            public const int actionModePasteDrawable = 2130772045;
            
            // aapt resource value: 0x7f010052
            public const int actionModePopupWindowStyle = 2130772050;
            
            // aapt resource value: 0x7f01004e
            public const int actionModeSelectAllDrawable = 2130772046;
            
            // aapt resource value: 0x7f01004f
            public const int actionModeShareDrawable = 2130772047;
            
            // aapt resource value: 0x7f010049
            public const int actionModeSplitBackground = 2130772041;
            
            // aapt resource value: 0x7f010046
            public const int actionModeStyle = 2130772038;
            
            // aapt resource value: 0x7f010051
            public const int actionModeWebSearchDrawable = 2130772049;
            
            // aapt resource value: 0x7f010016
            public const int actionOverflowButtonStyle = 2130771990;
            
            // aapt resource value: 0x7f01005c
            public const int actionProviderClass = 2130772060;
            
            // aapt resource value: 0x7f01005b
            public const int actionViewClass = 2130772059;
            
            // aapt resource value: 0x7f010078
            public const int activityChooserViewStyle = 2130772088;
            
            // aapt resource value: 0x7f010004
            public const int alignmentMode = 2130771972;
            
            // aapt resource value: 0x7f01003b
            public const int background = 2130772027;
            
            // aapt resource value: 0x7f01003d
            public const int backgroundSplit = 2130772029;
            
            // aapt resource value: 0x7f01003c
            public const int backgroundStacked = 2130772028;
            
            // aapt resource value: 0x7f010024
            public const int buttonBarButtonStyle = 2130772004;
            
            // aapt resource value: 0x7f010023
            public const int buttonBarStyle = 2130772003;
            
            // aapt resource value: 0x7f010002
            public const int columnCount = 2130771970;
            
            // aapt resource value: 0x7f010006
            public const int columnOrderPreserved = 2130771974;
            
            // aapt resource value: 0x7f01003e
            public const int customNavigationLayout = 2130772030;
            
            // aapt resource value: 0x7f010086
            public const int debugDraw = 2130772102;
            
            // aapt resource value: 0x7f010060
            public const int disableChildrenWhenDisabled = 2130772064;
            
            // aapt resource value: 0x7f010034
            public const int displayOptions = 2130772020;
            
            // aapt resource value: 0x7f01003a
            public const int divider = 2130772026;
            
            // aapt resource value: 0x7f010027
            public const int dividerHorizontal = 2130772007;
            
            // aapt resource value: 0x7f010062
            public const int dividerPadding = 2130772066;
            
            // aapt resource value: 0x7f010026
            public const int dividerVertical = 2130772006;
            
            // aapt resource value: 0x7f01002d
            public const int dropDownListViewStyle = 2130772013;
            
            // aapt resource value: 0x7f010054
            public const int dropdownListPreferredItemHeight = 2130772052;
            
            // aapt resource value: 0x7f010077
            public const int expandActivityOverflowButtonDrawable = 2130772087;
            
            // aapt resource value: 0x7f010085
            public const int flowOrientation = 2130772101;
            
            // aapt resource value: 0x7f010032
            public const int height = 2130772018;
            
            // aapt resource value: 0x7f01001f
            public const int homeAsUpIndicator = 2130771999;
            
            // aapt resource value: 0x7f01003f
            public const int homeLayout = 2130772031;
            
            // aapt resource value: 0x7f010083
            public const int horizontalSpacing = 2130772099;
            
            // aapt resource value: 0x7f010038
            public const int icon = 2130772024;
            
            // aapt resource value: 0x7f010066
            public const int iconifiedByDefault = 2130772070;
            
            // aapt resource value: 0x7f010041
            public const int indeterminateProgressStyle = 2130772033;
            
            // aapt resource value: 0x7f010076
            public const int initialActivityCount = 2130772086;
            
            // aapt resource value: 0x7f010081
            public const int isBad = 2130772097;
            
            // aapt resource value: 0x7f010080
            public const int isGood = 2130772096;
            
            // aapt resource value: 0x7f010065
            public const int isLightTheme = 2130772069;
            
            // aapt resource value: 0x7f010082
            public const int isNeutral = 2130772098;
            
            // aapt resource value: 0x7f010043
            public const int itemPadding = 2130772035;
            
            // aapt resource value: 0x7f010009
            public const int layout_column = 2130771977;
            
            // aapt resource value: 0x7f01000a
            public const int layout_columnSpan = 2130771978;
            
            // aapt resource value: 0x7f01000b
            public const int layout_gravity = 2130771979;
            
            // aapt resource value: 0x7f010088
            public const int layout_horizontalSpacing = 2130772104;
            
            // aapt resource value: 0x7f010087
            public const int layout_newLine = 2130772103;
            
            // aapt resource value: 0x7f010007
            public const int layout_row = 2130771975;
            
            // aapt resource value: 0x7f010008
            public const int layout_rowSpan = 2130771976;
            
            // aapt resource value: 0x7f010089
            public const int layout_verticalSpacing = 2130772105;
            
            // aapt resource value: 0x7f010058
            public const int listChoiceBackgroundIndicator = 2130772056;
            
            // aapt resource value: 0x7f01002e
            public const int listPopupWindowStyle = 2130772014;
            
            // aapt resource value: 0x7f010028
            public const int listPreferredItemHeight = 2130772008;
            
            // aapt resource value: 0x7f01002a
            public const int listPreferredItemHeightLarge = 2130772010;
            
            // aapt resource value: 0x7f010029
            public const int listPreferredItemHeightSmall = 2130772009;
            
            // aapt resource value: 0x7f01002b
            public const int listPreferredItemPaddingLeft = 2130772011;
            
            // aapt resource value: 0x7f01002c
            public const int listPreferredItemPaddingRight = 2130772012;
            
            // aapt resource value: 0x7f010039
            public const int logo = 2130772025;
            
            // aapt resource value: 0x7f010033
            public const int navigationMode = 2130772019;
            
            // aapt resource value: 0x7f010000
            public const int orientation = 2130771968;
            
            // aapt resource value: 0x7f010045
            public const int paddingEnd = 2130772037;
            
            // aapt resource value: 0x7f010044
            public const int paddingStart = 2130772036;
            
            // aapt resource value: 0x7f010057
            public const int panelMenuListTheme = 2130772055;
            
            // aapt resource value: 0x7f010056
            public const int panelMenuListWidth = 2130772054;
            
            // aapt resource value: 0x7f010055
            public const int popupMenuStyle = 2130772053;
            
            // aapt resource value: 0x7f01005f
            public const int popupPromptView = 2130772063;
            
            // aapt resource value: 0x7f010042
            public const int progressBarPadding = 2130772034;
            
            // aapt resource value: 0x7f010040
            public const int progressBarStyle = 2130772032;
            
            // aapt resource value: 0x7f01005d
            public const int prompt = 2130772061;
            
            // aapt resource value: 0x7f010067
            public const int queryHint = 2130772071;
            
            // aapt resource value: 0x7f010001
            public const int rowCount = 2130771969;
            
            // aapt resource value: 0x7f010005
            public const int rowOrderPreserved = 2130771973;
            
            // aapt resource value: 0x7f010068
            public const int searchDropdownBackground = 2130772072;
            
            // aapt resource value: 0x7f010071
            public const int searchResultListItemHeight = 2130772081;
            
            // aapt resource value: 0x7f010075
            public const int searchViewAutoCompleteTextView = 2130772085;
            
            // aapt resource value: 0x7f010069
            public const int searchViewCloseIcon = 2130772073;
            
            // aapt resource value: 0x7f01006d
            public const int searchViewEditQuery = 2130772077;
            
            // aapt resource value: 0x7f01006e
            public const int searchViewEditQueryBackground = 2130772078;
            
            // aapt resource value: 0x7f01006a
            public const int searchViewGoIcon = 2130772074;
            
            // aapt resource value: 0x7f01006b
            public const int searchViewSearchIcon = 2130772075;
            
            // aapt resource value: 0x7f01006f
            public const int searchViewTextField = 2130772079;
            
            // aapt resource value: 0x7f010070
            public const int searchViewTextFieldRight = 2130772080;
            
            // aapt resource value: 0x7f01006c
            public const int searchViewVoiceIcon = 2130772076;
            
            // aapt resource value: 0x7f010025
            public const int selectableItemBackground = 2130772005;
            
            // aapt resource value: 0x7f010059
            public const int showAsAction = 2130772057;
            
            // aapt resource value: 0x7f010061
            public const int showDividers = 2130772065;
            
            // aapt resource value: 0x7f010064
            public const int spinnerDropDownItemStyle = 2130772068;
            
            // aapt resource value: 0x7f01005e
            public const int spinnerMode = 2130772062;
            
            // aapt resource value: 0x7f010063
            public const int spinnerStyle = 2130772067;
            
            // aapt resource value: 0x7f01007b
            public const int state_checked = 2130772091;
            
            // aapt resource value: 0x7f01007a
            public const int state_dimmed = 2130772090;
            
            // aapt resource value: 0x7f01007f
            public const int status = 2130772095;
            
            // aapt resource value: 0x7f010035
            public const int subtitle = 2130772021;
            
            // aapt resource value: 0x7f010037
            public const int subtitleTextStyle = 2130772023;
            
            // aapt resource value: 0x7f01007c
            public const int text = 2130772092;
            
            // aapt resource value: 0x7f010079
            public const int textAllCaps = 2130772089;
            
            // aapt resource value: 0x7f010020
            public const int textAppearanceLargePopupMenu = 2130772000;
            
            // aapt resource value: 0x7f01002f
            public const int textAppearanceListItem = 2130772015;
            
            // aapt resource value: 0x7f010030
            public const int textAppearanceListItemSmall = 2130772016;
            
            // aapt resource value: 0x7f010073
            public const int textAppearanceSearchResultSubtitle = 2130772083;
            
            // aapt resource value: 0x7f010072
            public const int textAppearanceSearchResultTitle = 2130772082;
            
            // aapt resource value: 0x7f010021
            public const int textAppearanceSmallPopupMenu = 2130772001;
            
            // aapt resource value: 0x7f01007d
            public const int textColor = 2130772093;
            
            // aapt resource value: 0x7f010074
            public const int textColorSearchUrl = 2130772084;
            
            // aapt resource value: 0x7f01007e
            public const int textSize = 2130772094;
            
            // aapt resource value: 0x7f010031
            public const int title = 2130772017;
            
            // aapt resource value: 0x7f010036
            public const int titleTextStyle = 2130772022;
            
            // aapt resource value: 0x7f010003
            public const int useDefaultMargins = 2130771971;
            
            // aapt resource value: 0x7f010084
            public const int verticalSpacing = 2130772100;
            
            // aapt resource value: 0x7f01000c
            public const int windowActionBar = 2130771980;
            
            // aapt resource value: 0x7f01000d
            public const int windowActionBarOverlay = 2130771981;
            
            // aapt resource value: 0x7f010012
            public const int windowFixedHeightMajor = 2130771986;
            
            // aapt resource value: 0x7f010010
            public const int windowFixedHeightMinor = 2130771984;
            
            // aapt resource value: 0x7f01000f
            public const int windowFixedWidthMajor = 2130771983;
            
            // aapt resource value: 0x7f010011
            public const int windowFixedWidthMinor = 2130771985;
            
            // aapt resource value: 0x7f01000e
            public const int windowSplitActionBar = 2130771982;
            
            static Attribute() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Attribute() {
            }
        }
        
        public class Boolean {
            
            // aapt resource value: 0x7f060000
            public const int abc_action_bar_embed_tabs_pre_jb = 2131099648;
            
            // aapt resource value: 0x7f060001
            public const int abc_action_bar_expanded_action_views_exclusive = 2131099649;
            
            // aapt resource value: 0x7f060005
            public const int abc_config_actionMenuItemAllCaps = 2131099653;
            
            // aapt resource value: 0x7f060004
            public const int abc_config_allowActionMenuItemTextWithIcon = 2131099652;
            
            // aapt resource value: 0x7f060003
            public const int abc_config_showMenuShortcutsWhenKeyboardPresent = 2131099651;
            
            // aapt resource value: 0x7f060002
            public const int abc_split_action_bar_is_narrow = 2131099650;
            
            static Boolean() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Boolean() {
            }
        }
        
        public class Color {
            
            // aapt resource value: 0x7f070024
            public const int abc_search_url_text_holo = 2131165220;
            
            // aapt resource value: 0x7f070000
            public const int abc_search_url_text_normal = 2131165184;
            
            // aapt resource value: 0x7f070002
            public const int abc_search_url_text_pressed = 2131165186;
            
            // aapt resource value: 0x7f070001
            public const int abc_search_url_text_selected = 2131165185;
            
            // aapt resource value: 0x7f070003
            public const int background = 2131165187;
            
            // aapt resource value: 0x7f070010
            public const int bad = 2131165200;
            
            // aapt resource value: 0x7f070018
            public const int blackcolor = 2131165208;
            
            // aapt resource value: 0x7f070006
            public const int bright = 2131165190;
            
            // aapt resource value: 0x7f070014
            public const int brightcolor = 2131165204;
            
            // aapt resource value: 0x7f070017
            public const int darkcolor = 2131165207;
            
            // aapt resource value: 0x7f070005
            public const int dimmed = 2131165189;
            
            // aapt resource value: 0x7f07001b
            public const int drivingcolor = 2131165211;
            
            // aapt resource value: 0x7f070008
            public const int error = 2131165192;
            
            // aapt resource value: 0x7f070004
            public const int foreground = 2131165188;
            
            // aapt resource value: 0x7f07000f
            public const int good = 2131165199;
            
            // aapt resource value: 0x7f070013
            public const int highlightcolor = 2131165203;
            
            // aapt resource value: 0x7f07001d
            public const int highlightdrivingcolor = 2131165213;
            
            // aapt resource value: 0x7f07001f
            public const int incompliancecolor = 2131165215;
            
            // aapt resource value: 0x7f070020
            public const int inviolationcolor = 2131165216;
            
            // aapt resource value: 0x7f070023
            public const int lightenfilter = 2131165219;
            
            // aapt resource value: 0x7f070022
            public const int linkcolor = 2131165218;
            
            // aapt resource value: 0x7f070016
            public const int mutedcolor = 2131165206;
            
            // aapt resource value: 0x7f070011
            public const int neutral = 2131165201;
            
            // aapt resource value: 0x7f070019
            public const int offdutycolor = 2131165209;
            
            // aapt resource value: 0x7f07001c
            public const int ondutycolor = 2131165212;
            
            // aapt resource value: 0x7f070009
            public const int popupbackground = 2131165193;
            
            // aapt resource value: 0x7f07000c
            public const int popupbright = 2131165196;
            
            // aapt resource value: 0x7f07000b
            public const int popupdimmed = 2131165195;
            
            // aapt resource value: 0x7f07000e
            public const int popuperror = 2131165198;
            
            // aapt resource value: 0x7f07000a
            public const int popupforeground = 2131165194;
            
            // aapt resource value: 0x7f07000d
            public const int popupspecial = 2131165197;
            
            // aapt resource value: 0x7f070021
            public const int restcolor = 2131165217;
            
            // aapt resource value: 0x7f070012
            public const int screamingcolor = 2131165202;
            
            // aapt resource value: 0x7f07001a
            public const int sleepercolor = 2131165210;
            
            // aapt resource value: 0x7f070007
            public const int special = 2131165191;
            
            // aapt resource value: 0x7f070015
            public const int standardcolor = 2131165205;
            
            // aapt resource value: 0x7f07001e
            public const int unassigneddrivingcolor = 2131165214;
            
            // aapt resource value: 0x7f070025
            public const int Duty_Driving = 2131165221;
            
            // aapt resource value: 0x7f070026
            public const int Duty_Highlight = 2131165222;
            
            // aapt resource value: 0x7f070027
            public const int Duty_OffDuty = 2131165223;
            
            // aapt resource value: 0x7f070028
            public const int Duty_OnDuty = 2131165224;
            
            // aapt resource value: 0x7f070029
            public const int Duty_Rest = 2131165225;
            
            // aapt resource value: 0x7f07002a
            public const int Duty_Sleeper = 2131165226;
            
            // aapt resource value: 0x7f07002b
            public const int Eclipse_Blue = 2131165227;
            
            // aapt resource value: 0x7f07002c
            public const int Eclipse_Yellow = 2131165228;
            
            // aapt resource value: 0x7f07002d
            public const int Grays_Asbestos = 2131165229;
            
            // aapt resource value: 0x7f07002e
            public const int Grays_Black = 2131165230;
            
            // aapt resource value: 0x7f07002f
            public const int Grays_Clouds = 2131165231;
            
            // aapt resource value: 0x7f070030
            public const int Grays_Concrete = 2131165232;
            
            // aapt resource value: 0x7f070031
            public const int Grays_Dark = 2131165233;
            
            // aapt resource value: 0x7f070032
            public const int Grays_Silver = 2131165234;
            
            // aapt resource value: 0x7f070033
            public const int Grays_Special = 2131165235;
            
            // aapt resource value: 0x7f070034
            public const int Greens_Emerald = 2131165236;
            
            // aapt resource value: 0x7f070035
            public const int LightenColor = 2131165237;
            
            // aapt resource value: 0x7f070036
            public const int Oranges_Carrot = 2131165238;
            
            // aapt resource value: 0x7f070037
            public const int Oranges_Pumpkin = 2131165239;
            
            // aapt resource value: 0x7f070038
            public const int colorEclipsePrimaryRedDark = 2131165240;
            
            // aapt resource value: 0x7f070039
            public const int colorWhite = 2131165241;
            
            // aapt resource value: 0x7f07003a
            public const int critical_red = 2131165242;
            
            // aapt resource value: 0x7f07003b
            public const int errorLevel = 2131165243;
            
            // aapt resource value: 0x7f07003c
            public const int primaryText = 2131165244;
            
            // aapt resource value: 0x7f07003d
            public const int scout_green = 2131165245;
            
            // aapt resource value: 0x7f07003e
            public const int version_color = 2131165246;
            
            // aapt resource value: 0x7f07003f
            public const int warning = 2131165247;
            
            // aapt resource value: 0x7f070040
            public const int warningLevel = 2131165248;
            
            // aapt resource value: 0x7f070041
            public const int warning_text_color = 2131165249;
            
            static Color() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Color() {
            }
        }
        
        public class Dimension {
            
            // aapt resource value: 0x7f050023
            public const int ColumnWidth = 2131034147;
            
            // aapt resource value: 0x7f050019
            public const int TimelineDutyLineHeight = 2131034137;
            
            // aapt resource value: 0x7f050022
            public const int TimelineEditButtonCircleRadius = 2131034146;
            
            // aapt resource value: 0x7f050020
            public const int TimelineLargeButtonCircleRadius = 2131034144;
            
            // aapt resource value: 0x7f05001d
            public const int TimelineMargin = 2131034141;
            
            // aapt resource value: 0x7f05001e
            public const int TimelineMarginLarge = 2131034142;
            
            // aapt resource value: 0x7f050021
            public const int TimelineMediumButtonCircleRadius = 2131034145;
            
            // aapt resource value: 0x7f05001b
            public const int TimelineMomentBarHeight = 2131034139;
            
            // aapt resource value: 0x7f050017
            public const int TimelineSmallFont = 2131034135;
            
            // aapt resource value: 0x7f050016
            public const int TimelineStandardFont = 2131034134;
            
            // aapt resource value: 0x7f05001a
            public const int TimelineTimebarFullTickHeight = 2131034138;
            
            // aapt resource value: 0x7f050024
            public const int TimelineTimebarIconHeight = 2131034148;
            
            // aapt resource value: 0x7f050018
            public const int TimelineTinyFont = 2131034136;
            
            // aapt resource value: 0x7f05001c
            public const int TimelineUnSelectedMomentRadius = 2131034140;
            
            // aapt resource value: 0x7f05001f
            public const int TouchFlub = 2131034143;
            
            // aapt resource value: 0x7f050003
            public const int abc_action_bar_default_height = 2131034115;
            
            // aapt resource value: 0x7f050004
            public const int abc_action_bar_icon_vertical_padding = 2131034116;
            
            // aapt resource value: 0x7f05000b
            public const int abc_action_bar_progress_bar_size = 2131034123;
            
            // aapt resource value: 0x7f05000a
            public const int abc_action_bar_stacked_max_height = 2131034122;
            
            // aapt resource value: 0x7f050002
            public const int abc_action_bar_stacked_tab_max_width = 2131034114;
            
            // aapt resource value: 0x7f050008
            public const int abc_action_bar_subtitle_bottom_margin = 2131034120;
            
            // aapt resource value: 0x7f050006
            public const int abc_action_bar_subtitle_text_size = 2131034118;
            
            // aapt resource value: 0x7f050007
            public const int abc_action_bar_subtitle_top_margin = 2131034119;
            
            // aapt resource value: 0x7f050005
            public const int abc_action_bar_title_text_size = 2131034117;
            
            // aapt resource value: 0x7f050009
            public const int abc_action_button_min_width = 2131034121;
            
            // aapt resource value: 0x7f050001
            public const int abc_config_prefDialogWidth = 2131034113;
            
            // aapt resource value: 0x7f050011
            public const int abc_dropdownitem_icon_width = 2131034129;
            
            // aapt resource value: 0x7f05000f
            public const int abc_dropdownitem_text_padding_left = 2131034127;
            
            // aapt resource value: 0x7f050010
            public const int abc_dropdownitem_text_padding_right = 2131034128;
            
            // aapt resource value: 0x7f05000c
            public const int abc_panel_menu_list_width = 2131034124;
            
            // aapt resource value: 0x7f05000e
            public const int abc_search_view_preferred_width = 2131034126;
            
            // aapt resource value: 0x7f05000d
            public const int abc_search_view_text_min_width = 2131034125;
            
            // aapt resource value: 0x7f050000
            public const int default_gap = 2131034112;
            
            // aapt resource value: 0x7f050014
            public const int dialog_fixed_height_major = 2131034132;
            
            // aapt resource value: 0x7f050015
            public const int dialog_fixed_height_minor = 2131034133;
            
            // aapt resource value: 0x7f050012
            public const int dialog_fixed_width_major = 2131034130;
            
            // aapt resource value: 0x7f050013
            public const int dialog_fixed_width_minor = 2131034131;
            
            // aapt resource value: 0x7f050025
            public const int column_width = 2131034149;
            
            // aapt resource value: 0x7f050026
            public const int log_graph_duty_line_height = 2131034150;
            
            // aapt resource value: 0x7f050027
            public const int log_graph_edit_button_circle_radius = 2131034151;
            
            // aapt resource value: 0x7f050028
            public const int log_graph_full_timebar_tick = 2131034152;
            
            // aapt resource value: 0x7f050029
            public const int log_graph_large_button_circle_radius = 2131034153;
            
            // aapt resource value: 0x7f05002a
            public const int log_graph_large_margin = 2131034154;
            
            // aapt resource value: 0x7f05002b
            public const int log_graph_margin = 2131034155;
            
            // aapt resource value: 0x7f05002c
            public const int log_graph_medium_button_circle_radius = 2131034156;
            
            // aapt resource value: 0x7f05002d
            public const int log_graph_moment_bar_height_in_pixels = 2131034157;
            
            // aapt resource value: 0x7f05002e
            public const int log_graph_small_font = 2131034158;
            
            // aapt resource value: 0x7f05002f
            public const int log_graph_smaller_font = 2131034159;
            
            // aapt resource value: 0x7f050030
            public const int log_graph_timebar_icon_height = 2131034160;
            
            // aapt resource value: 0x7f050031
            public const int log_graph_tiny_font = 2131034161;
            
            // aapt resource value: 0x7f050032
            public const int log_graph_touch_flub = 2131034162;
            
            // aapt resource value: 0x7f050033
            public const int log_graph_unselected_moment_radius = 2131034163;
            
            static Dimension() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Dimension() {
            }
        }
        
        public class Drawable {
            
            // aapt resource value: 0x7f020000
            public const int abc_ab_bottom_solid_dark_holo = 2130837504;
            
            // aapt resource value: 0x7f020001
            public const int abc_ab_bottom_solid_light_holo = 2130837505;
            
            // aapt resource value: 0x7f020002
            public const int abc_ab_bottom_transparent_dark_holo = 2130837506;
            
            // aapt resource value: 0x7f020003
            public const int abc_ab_bottom_transparent_light_holo = 2130837507;
            
            // aapt resource value: 0x7f020004
            public const int abc_ab_share_pack_holo_dark = 2130837508;
            
            // aapt resource value: 0x7f020005
            public const int abc_ab_share_pack_holo_light = 2130837509;
            
            // aapt resource value: 0x7f020006
            public const int abc_ab_solid_dark_holo = 2130837510;
            
            // aapt resource value: 0x7f020007
            public const int abc_ab_solid_light_holo = 2130837511;
            
            // aapt resource value: 0x7f020008
            public const int abc_ab_stacked_solid_dark_holo = 2130837512;
            
            // aapt resource value: 0x7f020009
            public const int abc_ab_stacked_solid_light_holo = 2130837513;
            
            // aapt resource value: 0x7f02000a
            public const int abc_ab_stacked_transparent_dark_holo = 2130837514;
            
            // aapt resource value: 0x7f02000b
            public const int abc_ab_stacked_transparent_light_holo = 2130837515;
            
            // aapt resource value: 0x7f02000c
            public const int abc_ab_transparent_dark_holo = 2130837516;
            
            // aapt resource value: 0x7f02000d
            public const int abc_ab_transparent_light_holo = 2130837517;
            
            // aapt resource value: 0x7f02000e
            public const int abc_cab_background_bottom_holo_dark = 2130837518;
            
            // aapt resource value: 0x7f02000f
            public const int abc_cab_background_bottom_holo_light = 2130837519;
            
            // aapt resource value: 0x7f020010
            public const int abc_cab_background_top_holo_dark = 2130837520;
            
            // aapt resource value: 0x7f020011
            public const int abc_cab_background_top_holo_light = 2130837521;
            
            // aapt resource value: 0x7f020012
            public const int abc_ic_ab_back_holo_dark = 2130837522;
            
            // aapt resource value: 0x7f020013
            public const int abc_ic_ab_back_holo_light = 2130837523;
            
            // aapt resource value: 0x7f020014
            public const int abc_ic_cab_done_holo_dark = 2130837524;
            
            // aapt resource value: 0x7f020015
            public const int abc_ic_cab_done_holo_light = 2130837525;
            
            // aapt resource value: 0x7f020016
            public const int abc_ic_clear = 2130837526;
            
            // aapt resource value: 0x7f020017
            public const int abc_ic_clear_disabled = 2130837527;
            
            // aapt resource value: 0x7f020018
            public const int abc_ic_clear_holo_light = 2130837528;
            
            // aapt resource value: 0x7f020019
            public const int abc_ic_clear_normal = 2130837529;
            
            // aapt resource value: 0x7f02001a
            public const int abc_ic_clear_search_api_disabled_holo_light = 2130837530;
            
            // aapt resource value: 0x7f02001b
            public const int abc_ic_clear_search_api_holo_light = 2130837531;
            
            // aapt resource value: 0x7f02001c
            public const int abc_ic_commit_search_api_holo_dark = 2130837532;
            
            // aapt resource value: 0x7f02001d
            public const int abc_ic_commit_search_api_holo_light = 2130837533;
            
            // aapt resource value: 0x7f02001e
            public const int abc_ic_go = 2130837534;
            
            // aapt resource value: 0x7f02001f
            public const int abc_ic_go_search_api_holo_light = 2130837535;
            
            // aapt resource value: 0x7f020020
            public const int abc_ic_menu_moreoverflow_normal_holo_dark = 2130837536;
            
            // aapt resource value: 0x7f020021
            public const int abc_ic_menu_moreoverflow_normal_holo_light = 2130837537;
            
            // aapt resource value: 0x7f020022
            public const int abc_ic_menu_share_holo_dark = 2130837538;
            
            // aapt resource value: 0x7f020023
            public const int abc_ic_menu_share_holo_light = 2130837539;
            
            // aapt resource value: 0x7f020024
            public const int abc_ic_search = 2130837540;
            
            // aapt resource value: 0x7f020025
            public const int abc_ic_search_api_holo_light = 2130837541;
            
            // aapt resource value: 0x7f020026
            public const int abc_ic_voice_search = 2130837542;
            
            // aapt resource value: 0x7f020027
            public const int abc_ic_voice_search_api_holo_light = 2130837543;
            
            // aapt resource value: 0x7f020028
            public const int abc_item_background_holo_dark = 2130837544;
            
            // aapt resource value: 0x7f020029
            public const int abc_item_background_holo_light = 2130837545;
            
            // aapt resource value: 0x7f02002a
            public const int abc_list_divider_holo_dark = 2130837546;
            
            // aapt resource value: 0x7f02002b
            public const int abc_list_divider_holo_light = 2130837547;
            
            // aapt resource value: 0x7f02002c
            public const int abc_list_focused_holo = 2130837548;
            
            // aapt resource value: 0x7f02002d
            public const int abc_list_longpressed_holo = 2130837549;
            
            // aapt resource value: 0x7f02002e
            public const int abc_list_pressed_holo_dark = 2130837550;
            
            // aapt resource value: 0x7f02002f
            public const int abc_list_pressed_holo_light = 2130837551;
            
            // aapt resource value: 0x7f020030
            public const int abc_list_selector_background_transition_holo_dark = 2130837552;
            
            // aapt resource value: 0x7f020031
            public const int abc_list_selector_background_transition_holo_light = 2130837553;
            
            // aapt resource value: 0x7f020032
            public const int abc_list_selector_disabled_holo_dark = 2130837554;
            
            // aapt resource value: 0x7f020033
            public const int abc_list_selector_disabled_holo_light = 2130837555;
            
            // aapt resource value: 0x7f020034
            public const int abc_list_selector_holo_dark = 2130837556;
            
            // aapt resource value: 0x7f020035
            public const int abc_list_selector_holo_light = 2130837557;
            
            // aapt resource value: 0x7f020036
            public const int abc_menu_dropdown_panel_holo_dark = 2130837558;
            
            // aapt resource value: 0x7f020037
            public const int abc_menu_dropdown_panel_holo_light = 2130837559;
            
            // aapt resource value: 0x7f020038
            public const int abc_menu_hardkey_panel_holo_dark = 2130837560;
            
            // aapt resource value: 0x7f020039
            public const int abc_menu_hardkey_panel_holo_light = 2130837561;
            
            // aapt resource value: 0x7f02003a
            public const int abc_search_dropdown_dark = 2130837562;
            
            // aapt resource value: 0x7f02003b
            public const int abc_search_dropdown_light = 2130837563;
            
            // aapt resource value: 0x7f02003c
            public const int abc_spinner_ab_default_holo_dark = 2130837564;
            
            // aapt resource value: 0x7f02003d
            public const int abc_spinner_ab_default_holo_light = 2130837565;
            
            // aapt resource value: 0x7f02003e
            public const int abc_spinner_ab_disabled_holo_dark = 2130837566;
            
            // aapt resource value: 0x7f02003f
            public const int abc_spinner_ab_disabled_holo_light = 2130837567;
            
            // aapt resource value: 0x7f020040
            public const int abc_spinner_ab_focused_holo_dark = 2130837568;
            
            // aapt resource value: 0x7f020041
            public const int abc_spinner_ab_focused_holo_light = 2130837569;
            
            // aapt resource value: 0x7f020042
            public const int abc_spinner_ab_holo_dark = 2130837570;
            
            // aapt resource value: 0x7f020043
            public const int abc_spinner_ab_holo_light = 2130837571;
            
            // aapt resource value: 0x7f020044
            public const int abc_spinner_ab_pressed_holo_dark = 2130837572;
            
            // aapt resource value: 0x7f020045
            public const int abc_spinner_ab_pressed_holo_light = 2130837573;
            
            // aapt resource value: 0x7f020046
            public const int abc_tab_indicator_ab_holo = 2130837574;
            
            // aapt resource value: 0x7f020047
            public const int abc_tab_selected_focused_holo = 2130837575;
            
            // aapt resource value: 0x7f020048
            public const int abc_tab_selected_holo = 2130837576;
            
            // aapt resource value: 0x7f020049
            public const int abc_tab_selected_pressed_holo = 2130837577;
            
            // aapt resource value: 0x7f02004a
            public const int abc_tab_unselected_pressed_holo = 2130837578;
            
            // aapt resource value: 0x7f02004b
            public const int abc_textfield_search_default_holo_dark = 2130837579;
            
            // aapt resource value: 0x7f02004c
            public const int abc_textfield_search_default_holo_light = 2130837580;
            
            // aapt resource value: 0x7f02004d
            public const int abc_textfield_search_right_default_holo_dark = 2130837581;
            
            // aapt resource value: 0x7f02004e
            public const int abc_textfield_search_right_default_holo_light = 2130837582;
            
            // aapt resource value: 0x7f02004f
            public const int abc_textfield_search_right_selected_holo_dark = 2130837583;
            
            // aapt resource value: 0x7f020050
            public const int abc_textfield_search_right_selected_holo_light = 2130837584;
            
            // aapt resource value: 0x7f020051
            public const int abc_textfield_search_selected_holo_dark = 2130837585;
            
            // aapt resource value: 0x7f020052
            public const int abc_textfield_search_selected_holo_light = 2130837586;
            
            // aapt resource value: 0x7f020053
            public const int abc_textfield_searchview_holo_dark = 2130837587;
            
            // aapt resource value: 0x7f020054
            public const int abc_textfield_searchview_holo_light = 2130837588;
            
            // aapt resource value: 0x7f020055
            public const int abc_textfield_searchview_right_holo_dark = 2130837589;
            
            // aapt resource value: 0x7f020056
            public const int abc_textfield_searchview_right_holo_light = 2130837590;
            
            // aapt resource value: 0x7f020057
            public const int activated_background = 2130837591;
            
            // aapt resource value: 0x7f020058
            public const int camera_crop_height = 2130837592;
            
            // aapt resource value: 0x7f020059
            public const int camera_crop_width = 2130837593;
            
            // aapt resource value: 0x7f02005a
            public const int cancel_button = 2130837594;
            
            // aapt resource value: 0x7f02005b
            public const int down_arrow_48 = 2130837595;
            
            // aapt resource value: 0x7f02005c
            public const int down_arrow_gray_48 = 2130837596;
            
            // aapt resource value: 0x7f02005d
            public const int drawer_shadow_dark = 2130837597;
            
            // aapt resource value: 0x7f02005e
            public const int drawer_shadow_light = 2130837598;
            
            // aapt resource value: 0x7f02005f
            public const int EldDash = 2130837599;
            
            // aapt resource value: 0x7f020060
            public const int EldDashPortrait = 2130837600;
            
            // aapt resource value: 0x7f020061
            public const int ic_activate = 2130837601;
            
            // aapt resource value: 0x7f020062
            public const int ic_chat = 2130837602;
            
            // aapt resource value: 0x7f020063
            public const int ic_document = 2130837603;
            
            // aapt resource value: 0x7f020064
            public const int ic_drawer_dark = 2130837604;
            
            // aapt resource value: 0x7f020065
            public const int ic_drawer_light = 2130837605;
            
            // aapt resource value: 0x7f020066
            public const int ic_driver = 2130837606;
            
            // aapt resource value: 0x7f020067
            public const int ic_help = 2130837607;
            
            // aapt resource value: 0x7f020068
            public const int ic_home = 2130837608;
            
            // aapt resource value: 0x7f020069
            public const int ic_launcher = 2130837609;
            
            // aapt resource value: 0x7f02006a
            public const int ic_location = 2130837610;
            
            // aapt resource value: 0x7f02006b
            public const int ic_menu_refresh = 2130837611;
            
            // aapt resource value: 0x7f02006c
            public const int ic_next = 2130837612;
            
            // aapt resource value: 0x7f02006d
            public const int ic_parcel = 2130837613;
            
            // aapt resource value: 0x7f02006e
            public const int ic_passenger = 2130837614;
            
            // aapt resource value: 0x7f02006f
            public const int ic_pencil = 2130837615;
            
            // aapt resource value: 0x7f020070
            public const int ic_policebadge = 2130837616;
            
            // aapt resource value: 0x7f020071
            public const int ic_prior = 2130837617;
            
            // aapt resource value: 0x7f020072
            public const int ic_refresh = 2130837618;
            
            // aapt resource value: 0x7f020073
            public const int ic_remark = 2130837619;
            
            // aapt resource value: 0x7f020074
            public const int ic_send = 2130837620;
            
            // aapt resource value: 0x7f020075
            public const int ic_tractor = 2130837621;
            
            // aapt resource value: 0x7f020076
            public const int ic_trailer = 2130837622;
            
            // aapt resource value: 0x7f020077
            public const int Icon = 2130837623;
            
            // aapt resource value: 0x7f020078
            public const int Icon24 = 2130837624;
            
            // aapt resource value: 0x7f020079
            public const int Icon48 = 2130837625;
            
            // aapt resource value: 0x7f02007a
            public const int Icon72 = 2130837626;
            
            // aapt resource value: 0x7f02007b
            public const int indicator_autocrop = 2130837627;
            
            // aapt resource value: 0x7f02007c
            public const int left_48 = 2130837628;
            
            // aapt resource value: 0x7f02007d
            public const int left_gray_48 = 2130837629;
            
            // aapt resource value: 0x7f02007e
            public const int list_activated_holo = 2130837630;
            
            // aapt resource value: 0x7f02007f
            public const int @lock = 2130837631;
            
            // aapt resource value: 0x7f020080
            public const int NotificationLeftArrow = 2130837632;
            
            // aapt resource value: 0x7f020081
            public const int NotificationRightArrow = 2130837633;
            
            // aapt resource value: 0x7f020082
            public const int ok_button = 2130837634;
            
            // aapt resource value: 0x7f020083
            public const int popupbutton_background = 2130837635;
            
            // aapt resource value: 0x7f020084
            public const int redo_48 = 2130837636;
            
            // aapt resource value: 0x7f020085
            public const int redo_gray_48 = 2130837637;
            
            // aapt resource value: 0x7f020086
            public const int right_48 = 2130837638;
            
            // aapt resource value: 0x7f020087
            public const int right_gray_48 = 2130837639;
            
            // aapt resource value: 0x7f020088
            public const int RotateLeft48Circle = 2130837640;
            
            // aapt resource value: 0x7f020089
            public const int RotateRight48Circle = 2130837641;
            
            // aapt resource value: 0x7f02008a
            public const int roundedborder = 2130837642;
            
            // aapt resource value: 0x7f02008b
            public const int roundedborderdark = 2130837643;
            
            // aapt resource value: 0x7f02008c
            public const int Save48Circle = 2130837644;
            
            // aapt resource value: 0x7f02008d
            public const int skip_backward = 2130837645;
            
            // aapt resource value: 0x7f02008e
            public const int skip_backward_48 = 2130837646;
            
            // aapt resource value: 0x7f02008f
            public const int skip_backward_gray_48 = 2130837647;
            
            // aapt resource value: 0x7f020090
            public const int skip_forward = 2130837648;
            
            // aapt resource value: 0x7f020091
            public const int skip_forward_48 = 2130837649;
            
            // aapt resource value: 0x7f020092
            public const int skip_forward_gray_48 = 2130837650;
            
            // aapt resource value: 0x7f020093
            public const int SkipBackwardGrey = 2130837651;
            
            // aapt resource value: 0x7f020094
            public const int SkipForwardGrey = 2130837652;
            
            // aapt resource value: 0x7f020095
            public const int statusbutton_background = 2130837653;
            
            // aapt resource value: 0x7f020096
            public const int statusbutton_textcolor = 2130837654;
            
            // aapt resource value: 0x7f020097
            public const int textinput_dark_background = 2130837655;
            
            // aapt resource value: 0x7f020098
            public const int textinput_popup_background = 2130837656;
            
            // aapt resource value: 0x7f020099
            public const int textprogressbar_background = 2130837657;
            
            // aapt resource value: 0x7f02009a
            public const int Trash48Circle = 2130837658;
            
            // aapt resource value: 0x7f02009b
            public const int undo_48 = 2130837659;
            
            // aapt resource value: 0x7f02009c
            public const int undo_gray_48 = 2130837660;
            
            // aapt resource value: 0x7f02009d
            public const int up_arrow_24 = 2130837661;
            
            // aapt resource value: 0x7f02009e
            public const int up_arrow_48 = 2130837662;
            
            // aapt resource value: 0x7f02009f
            public const int up_arrow_gray_48 = 2130837663;
            
            // aapt resource value: 0x7f0200a0
            public const int Warning = 2130837664;
            
            // aapt resource value: 0x7f0200a1
            public const int Cancel = 2130837665;
            
            // aapt resource value: 0x7f0200a2
            public const int Cancel_Disabled = 2130837666;
            
            // aapt resource value: 0x7f0200a3
            public const int Down = 2130837667;
            
            // aapt resource value: 0x7f0200a4
            public const int Down_Day = 2130837668;
            
            // aapt resource value: 0x7f0200a5
            public const int Down_Disabled = 2130837669;
            
            // aapt resource value: 0x7f0200a6
            public const int Earlier = 2130837670;
            
            // aapt resource value: 0x7f0200a7
            public const int Earlier_Timeslices = 2130837671;
            
            // aapt resource value: 0x7f0200a8
            public const int Later = 2130837672;
            
            // aapt resource value: 0x7f0200a9
            public const int Later_Timeslices = 2130837673;
            
            // aapt resource value: 0x7f0200aa
            public const int Lock = 2130837674;
            
            // aapt resource value: 0x7f0200ab
            public const int More = 2130837675;
            
            // aapt resource value: 0x7f0200ac
            public const int OK_Small = 2130837676;
            
            // aapt resource value: 0x7f0200ad
            public const int OK_Small_Disabled = 2130837677;
            
            // aapt resource value: 0x7f0200ae
            public const int Redo = 2130837678;
            
            // aapt resource value: 0x7f0200af
            public const int Undo = 2130837679;
            
            // aapt resource value: 0x7f0200b0
            public const int Up = 2130837680;
            
            // aapt resource value: 0x7f0200b1
            public const int Up_Day = 2130837681;
            
            // aapt resource value: 0x7f0200b2
            public const int add = 2130837682;
            
            // aapt resource value: 0x7f0200b3
            public const int backwardsarrow = 2130837683;
            
            // aapt resource value: 0x7f0200b4
            public const int badge_check = 2130837684;
            
            // aapt resource value: 0x7f0200b5
            public const int button_square_background = 2130837685;
            
            // aapt resource value: 0x7f0200b6
            public const int checkeddeselected = 2130837686;
            
            // aapt resource value: 0x7f0200b7
            public const int deselected = 2130837687;
            
            // aapt resource value: 0x7f0200b8
            public const int downarrow = 2130837688;
            
            // aapt resource value: 0x7f0200b9
            public const int drawer_shadow = 2130837689;
            
            // aapt resource value: 0x7f0200ba
            public const int forwardarrow = 2130837690;
            
            // aapt resource value: 0x7f0200bb
            public const int icon_activate = 2130837691;
            
            // aapt resource value: 0x7f0200bc
            public const int icon_nav_account = 2130837692;
            
            // aapt resource value: 0x7f0200bd
            public const int icon_nav_account_group = 2130837693;
            
            // aapt resource value: 0x7f0200be
            public const int icon_nav_comment = 2130837694;
            
            // aapt resource value: 0x7f0200bf
            public const int icon_nav_home = 2130837695;
            
            // aapt resource value: 0x7f0200c0
            public const int icon_nav_incident = 2130837696;
            
            // aapt resource value: 0x7f0200c1
            public const int icon_nav_load = 2130837697;
            
            // aapt resource value: 0x7f0200c2
            public const int icon_nav_timeline = 2130837698;
            
            // aapt resource value: 0x7f0200c3
            public const int icon_publish = 2130837699;
            
            // aapt resource value: 0x7f0200c4
            public const int img_nav_button = 2130837700;
            
            // aapt resource value: 0x7f0200c5
            public const int left_off = 2130837701;
            
            // aapt resource value: 0x7f0200c6
            public const int left_on = 2130837702;
            
            // aapt resource value: 0x7f0200c7
            public const int redo = 2130837703;
            
            // aapt resource value: 0x7f0200c8
            public const int right_off = 2130837704;
            
            // aapt resource value: 0x7f0200c9
            public const int right_on = 2130837705;
            
            // aapt resource value: 0x7f0200ca
            public const int truck_delivery = 2130837706;
            
            // aapt resource value: 0x7f0200cb
            public const int undo = 2130837707;
            
            // aapt resource value: 0x7f0200cc
            public const int uparrow = 2130837708;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public class Id {
            
            // aapt resource value: 0x7f090214
            public const int ActionBarSettingLabel = 2131296788;
            
            // aapt resource value: 0x7f090215
            public const int ActionBarSettingValue = 2131296789;
            
            // aapt resource value: 0x7f090092
            public const int Activate6pinCableRadioButton = 2131296402;
            
            // aapt resource value: 0x7f090091
            public const int Activate9pinCableRadioButton = 2131296401;
            
            // aapt resource value: 0x7f09009c
            public const int ActivateAbortButton = 2131296412;
            
            // aapt resource value: 0x7f09009d
            public const int ActivateActivateError = 2131296413;
            
            // aapt resource value: 0x7f09007a
            public const int ActivateActivatedError = 2131296378;
            
            // aapt resource value: 0x7f09007b
            public const int ActivateActivatedInternetRequired = 2131296379;
            
            // aapt resource value: 0x7f090083
            public const int ActivateAddTruckButton = 2131296387;
            
            // aapt resource value: 0x7f090084
            public const int ActivateAddTruckCancelButton = 2131296388;
            
            // aapt resource value: 0x7f090081
            public const int ActivateAddTruckDistanceUnitLabel = 2131296385;
            
            // aapt resource value: 0x7f090082
            public const int ActivateAddTruckDistanceUnitSpinner = 2131296386;
            
            // aapt resource value: 0x7f090085
            public const int ActivateAddTruckError = 2131296389;
            
            // aapt resource value: 0x7f090086
            public const int ActivateAddTruckInternetRequired = 2131296390;
            
            // aapt resource value: 0x7f0900a2
            public const int ActivateContactSupportButton = 2131296418;
            
            // aapt resource value: 0x7f090078
            public const int ActivateDetachButton = 2131296376;
            
            // aapt resource value: 0x7f09009b
            public const int ActivateDeviceButton = 2131296411;
            
            // aapt resource value: 0x7f09006c
            public const int ActivateDevicePin = 2131296364;
            
            // aapt resource value: 0x7f09006b
            public const int ActivateDevicePinLabel = 2131296363;
            
            // aapt resource value: 0x7f09006a
            public const int ActivateDeviceSerialNumber = 2131296362;
            
            // aapt resource value: 0x7f090069
            public const int ActivateDeviceSerialNumberLabel = 2131296361;
            
            // aapt resource value: 0x7f0900a0
            public const int ActivateDoneDetails = 2131296416;
            
            // aapt resource value: 0x7f09009f
            public const int ActivateDoneSummary = 2131296415;
            
            // aapt resource value: 0x7f0900a4
            public const int ActivateFailed = 2131296420;
            
            // aapt resource value: 0x7f0900a6
            public const int ActivateFailedAbortButton = 2131296422;
            
            // aapt resource value: 0x7f0900a5
            public const int ActivateFailedReason = 2131296421;
            
            // aapt resource value: 0x7f090095
            public const int ActivateFooterSpacer = 2131296405;
            
            // aapt resource value: 0x7f090075
            public const int ActivateFootnote1 = 2131296373;
            
            // aapt resource value: 0x7f090216
            public const int ActivateFootnote2 = 2131296790;
            
            // aapt resource value: 0x7f090093
            public const int ActivateGetActivationFileButton = 2131296403;
            
            // aapt resource value: 0x7f090096
            public const int ActivateGetActivationFileInternetRequired = 2131296406;
            
            // aapt resource value: 0x7f090094
            public const int ActivateGetFileError = 2131296404;
            
            // aapt resource value: 0x7f0900a3
            public const int ActivateGoHomeButton = 2131296419;
            
            // aapt resource value: 0x7f090098
            public const int ActivateInstallInstructions1 = 2131296408;
            
            // aapt resource value: 0x7f090090
            public const int ActivateInstallInstructions2 = 2131296400;
            
            // aapt resource value: 0x7f090099
            public const int ActivateInstallInstructions3 = 2131296409;
            
            // aapt resource value: 0x7f09008a
            public const int ActivateMismatchDescription = 2131296394;
            
            // aapt resource value: 0x7f090097
            public const int ActivatePageActivate = 2131296407;
            
            // aapt resource value: 0x7f090077
            public const int ActivatePageActivated = 2131296375;
            
            // aapt resource value: 0x7f090080
            public const int ActivatePageAddTruck = 2131296384;
            
            // aapt resource value: 0x7f09009e
            public const int ActivatePageDone = 2131296414;
            
            // aapt resource value: 0x7f09008f
            public const int ActivatePageDownload = 2131296399;
            
            // aapt resource value: 0x7f090072
            public const int ActivatePageStart = 2131296370;
            
            // aapt resource value: 0x7f090087
            public const int ActivatePageUpdateTruck = 2131296391;
            
            // aapt resource value: 0x7f09007c
            public const int ActivatePageUpgrade = 2131296380;
            
            // aapt resource value: 0x7f090079
            public const int ActivateReactivateButton = 2131296377;
            
            // aapt resource value: 0x7f090074
            public const int ActivateStartError = 2131296372;
            
            // aapt resource value: 0x7f090076
            public const int ActivateStartInternetRequired = 2131296374;
            
            // aapt resource value: 0x7f090073
            public const int ActivateStartNextButton = 2131296371;
            
            // aapt resource value: 0x7f090068
            public const int ActivateTopLayout = 2131296360;
            
            // aapt resource value: 0x7f09006e
            public const int ActivateTruckNumber = 2131296366;
            
            // aapt resource value: 0x7f09006d
            public const int ActivateTruckNumberLabel = 2131296365;
            
            // aapt resource value: 0x7f090070
            public const int ActivateTruckVin = 2131296368;
            
            // aapt resource value: 0x7f09006f
            public const int ActivateTruckVinLabel = 2131296367;
            
            // aapt resource value: 0x7f0900a1
            public const int ActivateTryAgainButton = 2131296417;
            
            // aapt resource value: 0x7f090089
            public const int ActivateUpdateTruckDistanceUnitSpinner = 2131296393;
            
            // aapt resource value: 0x7f09008d
            public const int ActivateUpdateTruckError = 2131296397;
            
            // aapt resource value: 0x7f09008e
            public const int ActivateUpdateTruckInternetRequired = 2131296398;
            
            // aapt resource value: 0x7f090088
            public const int ActivateUpdateTruckTruckDistanceUnitLabel = 2131296392;
            
            // aapt resource value: 0x7f09007d
            public const int ActivateUpgradeButton = 2131296381;
            
            // aapt resource value: 0x7f09007e
            public const int ActivateUpgradeError = 2131296382;
            
            // aapt resource value: 0x7f09007f
            public const int ActivateUpgradeInternetRequired = 2131296383;
            
            // aapt resource value: 0x7f09008b
            public const int ActivateUseExistingButton = 2131296395;
            
            // aapt resource value: 0x7f09008c
            public const int ActivateUseNewButton = 2131296396;
            
            // aapt resource value: 0x7f090071
            public const int ActivateViewFlipper = 2131296369;
            
            // aapt resource value: 0x7f0900f4
            public const int AlterationsLabel = 2131296500;
            
            // aapt resource value: 0x7f0900f5
            public const int AlterationsLayout = 2131296501;
            
            // aapt resource value: 0x7f0900f6
            public const int AlterationsReasonLabel = 2131296502;
            
            // aapt resource value: 0x7f0900f0
            public const int AlterationsRemarksLabel = 2131296496;
            
            // aapt resource value: 0x7f09026a
            public const int BottomRow = 2131296874;
            
            // aapt resource value: 0x7f0900d5
            public const int CertificationInfoLabel = 2131296469;
            
            // aapt resource value: 0x7f090218
            public const int CommunicateCancelButton = 2131296792;
            
            // aapt resource value: 0x7f090217
            public const int CommunicateStatus = 2131296791;
            
            // aapt resource value: 0x7f090236
            public const int CompanyInfoLayout = 2131296822;
            
            // aapt resource value: 0x7f090222
            public const int CurrentStatusHowToCloseButton = 2131296802;
            
            // aapt resource value: 0x7f090221
            public const int CurrentStatusHowToDontShowAgainCheckbox = 2131296801;
            
            // aapt resource value: 0x7f09021e
            public const int CurrentStatusHowToGettingStartedButton = 2131296798;
            
            // aapt resource value: 0x7f09021f
            public const int CurrentStatusHowToWhyIsDrivingDimButton = 2131296799;
            
            // aapt resource value: 0x7f090220
            public const int CurrentStatusSendDataToSupportButton = 2131296800;
            
            // aapt resource value: 0x7f0900cf
            public const int DayReviewToTimelineImage = 2131296463;
            
            // aapt resource value: 0x7f0900d0
            public const int DayReviewToTimelineText = 2131296464;
            
            // aapt resource value: 0x7f090227
            public const int DefectAddAddButton = 2131296807;
            
            // aapt resource value: 0x7f090228
            public const int DefectAddCancelButton = 2131296808;
            
            // aapt resource value: 0x7f090226
            public const int DefectAddDescription = 2131296806;
            
            // aapt resource value: 0x7f090225
            public const int DefectAddHeader = 2131296805;
            
            // aapt resource value: 0x7f09022b
            public const int DefectRepairButtonsRow1 = 2131296811;
            
            // aapt resource value: 0x7f090231
            public const int DefectRepairCancelButton = 2131296817;
            
            // aapt resource value: 0x7f09022a
            public const int DefectRepairDescription = 2131296810;
            
            // aapt resource value: 0x7f09022c
            public const int DefectRepairDriverRepairedButton = 2131296812;
            
            // aapt resource value: 0x7f090229
            public const int DefectRepairHeader = 2131296809;
            
            // aapt resource value: 0x7f09022d
            public const int DefectRepairMechanicRepairedButton = 2131296813;
            
            // aapt resource value: 0x7f090230
            public const int DefectRepairNotRepairedButton = 2131296816;
            
            // aapt resource value: 0x7f09022f
            public const int DefectRepairRepairNotNeededButton = 2131296815;
            
            // aapt resource value: 0x7f0900d7
            public const int DisableResetTodayCheckbox = 2131296471;
            
            // aapt resource value: 0x7f090224
            public const int DoneButton = 2131296804;
            
            // aapt resource value: 0x7f090238
            public const int DriverInfoCarrierAddressLine1 = 2131296824;
            
            // aapt resource value: 0x7f090239
            public const int DriverInfoCarrierAddressLine2 = 2131296825;
            
            // aapt resource value: 0x7f09023a
            public const int DriverInfoCarrierAddressLine3 = 2131296826;
            
            // aapt resource value: 0x7f090237
            public const int DriverInfoCarrierName = 2131296823;
            
            // aapt resource value: 0x7f09023b
            public const int DriverInfoCarrierPublicNumber = 2131296827;
            
            // aapt resource value: 0x7f090244
            public const int DriverInfoDoneButton = 2131296836;
            
            // aapt resource value: 0x7f090234
            public const int DriverInfoDriverName = 2131296820;
            
            // aapt resource value: 0x7f090233
            public const int DriverInfoNameLabel = 2131296819;
            
            // aapt resource value: 0x7f090243
            public const int DriverInfoSignOutButton = 2131296835;
            
            // aapt resource value: 0x7f09023d
            public const int DriverInfoTerminalAddressLine1 = 2131296829;
            
            // aapt resource value: 0x7f09023e
            public const int DriverInfoTerminalAddressLine2 = 2131296830;
            
            // aapt resource value: 0x7f09023f
            public const int DriverInfoTerminalAddressLine3 = 2131296831;
            
            // aapt resource value: 0x7f090240
            public const int DriverInfoTerminalBlankSpace = 2131296832;
            
            // aapt resource value: 0x7f090241
            public const int DriverInfoTerminalTimezone = 2131296833;
            
            // aapt resource value: 0x7f09024a
            public const int DriversLicenseCancelButton = 2131296842;
            
            // aapt resource value: 0x7f090246
            public const int DriversLicenseNumber = 2131296838;
            
            // aapt resource value: 0x7f090245
            public const int DriversLicenseNumberLabel = 2131296837;
            
            // aapt resource value: 0x7f090249
            public const int DriversLicenseSaveButton = 2131296841;
            
            // aapt resource value: 0x7f090248
            public const int DriversLicenseState = 2131296840;
            
            // aapt resource value: 0x7f090247
            public const int DriversLicenseStateLabel = 2131296839;
            
            // aapt resource value: 0x7f0900e7
            public const int DutyTotalsLabel = 2131296487;
            
            // aapt resource value: 0x7f09024c
            public const int EditNotAllowedCloseButton = 2131296844;
            
            // aapt resource value: 0x7f09024b
            public const int EditNotAllowedReasonTextView = 2131296843;
            
            // aapt resource value: 0x7f090250
            public const int EditReasonCancelButton = 2131296848;
            
            // aapt resource value: 0x7f09024d
            public const int EditReasonDescription = 2131296845;
            
            // aapt resource value: 0x7f09024e
            public const int EditReasonEditText = 2131296846;
            
            // aapt resource value: 0x7f09024f
            public const int EditReasonOkButton = 2131296847;
            
            // aapt resource value: 0x7f090251
            public const int EditReasonWarning = 2131296849;
            
            // aapt resource value: 0x7f0900d8
            public const int EndedAtHomeCheckbox = 2131296472;
            
            // aapt resource value: 0x7f090242
            public const int FooterLayout = 2131296834;
            
            // aapt resource value: 0x7f090232
            public const int HeaderLayout = 2131296818;
            
            // aapt resource value: 0x7f0900a8
            public const int HelpSendDataButton = 2131296424;
            
            // aapt resource value: 0x7f0900a9
            public const int HelpWebView = 2131296425;
            
            // aapt resource value: 0x7f09023c
            public const int HomeTerminalLayout = 2131296828;
            
            // aapt resource value: 0x7f090255
            public const int ImmediateCancelButton = 2131296853;
            
            // aapt resource value: 0x7f090256
            public const int ImmediateOkButton = 2131296854;
            
            // aapt resource value: 0x7f090254
            public const int ImmediateSettingTimestamp = 2131296852;
            
            // aapt resource value: 0x7f090253
            public const int ImmediateSettingValue = 2131296851;
            
            // aapt resource value: 0x7f090252
            public const int ImmediateSettingValueLabel = 2131296850;
            
            // aapt resource value: 0x7f09012a
            public const int JoinTruckCancelButton = 2131296554;
            
            // aapt resource value: 0x7f090120
            public const int JoinTruckEditRow = 2131296544;
            
            // aapt resource value: 0x7f09012b
            public const int JoinTruckErrorMessage = 2131296555;
            
            // aapt resource value: 0x7f09012c
            public const int JoinTruckInternetRequired = 2131296556;
            
            // aapt resource value: 0x7f090129
            public const int JoinTruckOkayButton = 2131296553;
            
            // aapt resource value: 0x7f090128
            public const int JoinTruckPassword = 2131296552;
            
            // aapt resource value: 0x7f090127
            public const int JoinTruckPasswordLabel = 2131296551;
            
            // aapt resource value: 0x7f090122
            public const int JoinTruckTruckNumberEdit = 2131296546;
            
            // aapt resource value: 0x7f090121
            public const int JoinTruckTruckNumberEditLabel = 2131296545;
            
            // aapt resource value: 0x7f090125
            public const int JoinTruckTruckNumberView = 2131296549;
            
            // aapt resource value: 0x7f090124
            public const int JoinTruckTruckNumberViewLabel = 2131296548;
            
            // aapt resource value: 0x7f09011d
            public const int JoinTruckViewFlipper = 2131296541;
            
            // aapt resource value: 0x7f090123
            public const int JoinTruckViewRow = 2131296547;
            
            // aapt resource value: 0x7f09026c
            public const int JurisdictionCancelButton = 2131296876;
            
            // aapt resource value: 0x7f090265
            public const int JurisdictionNext = 2131296869;
            
            // aapt resource value: 0x7f090264
            public const int JurisdictionPrior = 2131296868;
            
            // aapt resource value: 0x7f090269
            public const int JurisdictionRadioGroup = 2131296873;
            
            // aapt resource value: 0x7f09026b
            public const int JurisdictionSaveButton = 2131296875;
            
            // aapt resource value: 0x7f090268
            public const int JurisdictionScrollView = 2131296872;
            
            // aapt resource value: 0x7f090261
            public const int JurisdictionTimeLabel = 2131296865;
            
            // aapt resource value: 0x7f090263
            public const int JurisdictionTimeNavButtons = 2131296867;
            
            // aapt resource value: 0x7f090260
            public const int JurisdictionTimeRow = 2131296864;
            
            // aapt resource value: 0x7f090262
            public const int JurisdictionTimestamp = 2131296866;
            
            // aapt resource value: 0x7f090267
            public const int JurisdictionValueLabel = 2131296871;
            
            // aapt resource value: 0x7f090266
            public const int JurisdictionValueRow = 2131296870;
            
            // aapt resource value: 0x7f09015e
            public const int ListButtonLayout = 2131296606;
            
            // aapt resource value: 0x7f090205
            public const int ListItemBottomRowContent = 2131296773;
            
            // aapt resource value: 0x7f09020a
            public const int ListItemDescription = 2131296778;
            
            // aapt resource value: 0x7f090208
            public const int ListItemEngineHours = 2131296776;
            
            // aapt resource value: 0x7f09020b
            public const int ListItemImage = 2131296779;
            
            // aapt resource value: 0x7f090206
            public const int ListItemLocation = 2131296774;
            
            // aapt resource value: 0x7f090209
            public const int ListItemName = 2131296777;
            
            // aapt resource value: 0x7f090207
            public const int ListItemOdometer = 2131296775;
            
            // aapt resource value: 0x7f090204
            public const int ListItemOrigin = 2131296772;
            
            // aapt resource value: 0x7f090200
            public const int ListItemTextContent = 2131296768;
            
            // aapt resource value: 0x7f090202
            public const int ListItemTime = 2131296770;
            
            // aapt resource value: 0x7f090201
            public const int ListItemTopRowContent = 2131296769;
            
            // aapt resource value: 0x7f090203
            public const int ListItemTypeOrStatus = 2131296771;
            
            // aapt resource value: 0x7f09020d
            public const int ListItemValue = 2131296781;
            
            // aapt resource value: 0x7f09014f
            public const int ListLayout = 2131296591;
            
            // aapt resource value: 0x7f09025e
            public const int LoginCancelButton = 2131296862;
            
            // aapt resource value: 0x7f09025f
            public const int LoginErrorMessage = 2131296863;
            
            // aapt resource value: 0x7f090257
            public const int LoginHeader = 2131296855;
            
            // aapt resource value: 0x7f090258
            public const int LoginInstructions = 2131296856;
            
            // aapt resource value: 0x7f09025d
            public const int LoginOkButton = 2131296861;
            
            // aapt resource value: 0x7f09025c
            public const int LoginPassword = 2131296860;
            
            // aapt resource value: 0x7f09025b
            public const int LoginPasswordLabel = 2131296859;
            
            // aapt resource value: 0x7f09025a
            public const int LoginUser = 2131296858;
            
            // aapt resource value: 0x7f090259
            public const int LoginUserLabel = 2131296857;
            
            // aapt resource value: 0x7f090150
            public const int MainButtonLayout = 2131296592;
            
            // aapt resource value: 0x7f090050
            public const int MainLayout = 2131296336;
            
            // aapt resource value: 0x7f0900b0
            public const int MainViewFlipper = 2131296432;
            
            // aapt resource value: 0x7f0900ae
            public const int NotificationLabel = 2131296430;
            
            // aapt resource value: 0x7f0900ac
            public const int NotificationLeftArrow = 2131296428;
            
            // aapt resource value: 0x7f0900ad
            public const int NotificationRightArrow = 2131296429;
            
            // aapt resource value: 0x7f090135
            public const int PostTripAddButton = 2131296565;
            
            // aapt resource value: 0x7f09014a
            public const int PostTripCertifiedCorrectButton = 2131296586;
            
            // aapt resource value: 0x7f09013a
            public const int PostTripCheckOffListItem1 = 2131296570;
            
            // aapt resource value: 0x7f090147
            public const int PostTripCheckOffListItem10 = 2131296583;
            
            // aapt resource value: 0x7f09013b
            public const int PostTripCheckOffListItem2 = 2131296571;
            
            // aapt resource value: 0x7f09013d
            public const int PostTripCheckOffListItem3 = 2131296573;
            
            // aapt resource value: 0x7f09013e
            public const int PostTripCheckOffListItem4 = 2131296574;
            
            // aapt resource value: 0x7f090140
            public const int PostTripCheckOffListItem5 = 2131296576;
            
            // aapt resource value: 0x7f090141
            public const int PostTripCheckOffListItem6 = 2131296577;
            
            // aapt resource value: 0x7f090143
            public const int PostTripCheckOffListItem7 = 2131296579;
            
            // aapt resource value: 0x7f090144
            public const int PostTripCheckOffListItem8 = 2131296580;
            
            // aapt resource value: 0x7f090146
            public const int PostTripCheckOffListItem9 = 2131296582;
            
            // aapt resource value: 0x7f090138
            public const int PostTripCheckOffListTable = 2131296568;
            
            // aapt resource value: 0x7f090133
            public const int PostTripDefectList = 2131296563;
            
            // aapt resource value: 0x7f09012f
            public const int PostTripHeading = 2131296559;
            
            // aapt resource value: 0x7f090130
            public const int PostTripHeadingDivider = 2131296560;
            
            // aapt resource value: 0x7f090134
            public const int PostTripListButtonLayout = 2131296564;
            
            // aapt resource value: 0x7f090131
            public const int PostTripListLabel = 2131296561;
            
            // aapt resource value: 0x7f090149
            public const int PostTripMainButtonHeading = 2131296585;
            
            // aapt resource value: 0x7f090137
            public const int PostTripMainButtonLayout = 2131296567;
            
            // aapt resource value: 0x7f090132
            public const int PostTripMainContentLayout = 2131296562;
            
            // aapt resource value: 0x7f09014b
            public const int PostTripNavigateLayout = 2131296587;
            
            // aapt resource value: 0x7f09014d
            public const int PostTripNextImage = 2131296589;
            
            // aapt resource value: 0x7f09014c
            public const int PostTripPriorImage = 2131296588;
            
            // aapt resource value: 0x7f090136
            public const int PostTripRemoveButton = 2131296566;
            
            // aapt resource value: 0x7f090139
            public const int PostTripTableRow1 = 2131296569;
            
            // aapt resource value: 0x7f09013c
            public const int PostTripTableRow2 = 2131296572;
            
            // aapt resource value: 0x7f09013f
            public const int PostTripTableRow3 = 2131296575;
            
            // aapt resource value: 0x7f090142
            public const int PostTripTableRow4 = 2131296578;
            
            // aapt resource value: 0x7f090145
            public const int PostTripTableRow5 = 2131296581;
            
            // aapt resource value: 0x7f090148
            public const int PostTripTableRow6 = 2131296584;
            
            // aapt resource value: 0x7f090158
            public const int PreTripAddButton = 2131296600;
            
            // aapt resource value: 0x7f090156
            public const int PreTripDefectList = 2131296598;
            
            // aapt resource value: 0x7f090152
            public const int PreTripHeading = 2131296594;
            
            // aapt resource value: 0x7f090153
            public const int PreTripHeadingDivider = 2131296595;
            
            // aapt resource value: 0x7f090157
            public const int PreTripListButtonLayout = 2131296599;
            
            // aapt resource value: 0x7f090154
            public const int PreTripListLabel = 2131296596;
            
            // aapt resource value: 0x7f09015a
            public const int PreTripMainButtonHeading = 2131296602;
            
            // aapt resource value: 0x7f09015b
            public const int PreTripMainButtonLayout = 2131296603;
            
            // aapt resource value: 0x7f090155
            public const int PreTripMainContentLayout = 2131296597;
            
            // aapt resource value: 0x7f09015c
            public const int PreTripNeedsRepairsButton = 2131296604;
            
            // aapt resource value: 0x7f09015d
            public const int PreTripNoRepairsNeededButton = 2131296605;
            
            // aapt resource value: 0x7f090159
            public const int PreTripRemoveButton = 2131296601;
            
            // aapt resource value: 0x7f0900ee
            public const int RemarksLabel = 2131296494;
            
            // aapt resource value: 0x7f0900ef
            public const int RemarksLayout = 2131296495;
            
            // aapt resource value: 0x7f0900f2
            public const int RemarksTextViewPlaceholder = 2131296498;
            
            // aapt resource value: 0x7f0900d3
            public const int ReviewCertifyButton = 2131296467;
            
            // aapt resource value: 0x7f0900d6
            public const int ReviewCertifyCheckbox = 2131296470;
            
            // aapt resource value: 0x7f0900d2
            public const int ReviewCertifyInstructions = 2131296466;
            
            // aapt resource value: 0x7f0900fa
            public const int ReviewCoDrivers = 2131296506;
            
            // aapt resource value: 0x7f0900f8
            public const int ReviewCoDriversLabel = 2131296504;
            
            // aapt resource value: 0x7f0900f9
            public const int ReviewCoDriversLayout = 2131296505;
            
            // aapt resource value: 0x7f09010d
            public const int ReviewDailyGrid = 2131296525;
            
            // aapt resource value: 0x7f0900dd
            public const int ReviewDate = 2131296477;
            
            // aapt resource value: 0x7f0900dc
            public const int ReviewDateLabel = 2131296476;
            
            // aapt resource value: 0x7f090113
            public const int ReviewDayButtonsLayout = 2131296531;
            
            // aapt resource value: 0x7f090112
            public const int ReviewDaySelectedLayout = 2131296530;
            
            // aapt resource value: 0x7f0900e0
            public const int ReviewDriver = 2131296480;
            
            // aapt resource value: 0x7f0900df
            public const int ReviewDriverLabel = 2131296479;
            
            // aapt resource value: 0x7f0900e8
            public const int ReviewDutyTotalsLayout = 2131296488;
            
            // aapt resource value: 0x7f0900e5
            public const int ReviewMilesDriven = 2131296485;
            
            // aapt resource value: 0x7f0900e4
            public const int ReviewMilesDrivenLabel = 2131296484;
            
            // aapt resource value: 0x7f0900d4
            public const int ReviewNotReadyButton = 2131296468;
            
            // aapt resource value: 0x7f0900ec
            public const int ReviewPersonalUse = 2131296492;
            
            // aapt resource value: 0x7f0900eb
            public const int ReviewPersonalUseLabel = 2131296491;
            
            // aapt resource value: 0x7f090109
            public const int ReviewRecap = 2131296521;
            
            // aapt resource value: 0x7f090107
            public const int ReviewRecapLabel = 2131296519;
            
            // aapt resource value: 0x7f090108
            public const int ReviewRecapLayout = 2131296520;
            
            // aapt resource value: 0x7f0900f1
            public const int ReviewRemarksLayout = 2131296497;
            
            // aapt resource value: 0x7f090106
            public const int ReviewShippingDocs = 2131296518;
            
            // aapt resource value: 0x7f090104
            public const int ReviewShippingDocsLabel = 2131296516;
            
            // aapt resource value: 0x7f090105
            public const int ReviewShippingDocsLayout = 2131296517;
            
            // aapt resource value: 0x7f09010b
            public const int ReviewSupportingDocumentButton = 2131296523;
            
            // aapt resource value: 0x7f0900e3
            public const int ReviewTimeZoneOffset = 2131296483;
            
            // aapt resource value: 0x7f0900e2
            public const int ReviewTimeZoneOffsetLabel = 2131296482;
            
            // aapt resource value: 0x7f0900fe
            public const int ReviewTractors = 2131296510;
            
            // aapt resource value: 0x7f0900fc
            public const int ReviewTractorsLabel = 2131296508;
            
            // aapt resource value: 0x7f0900fd
            public const int ReviewTractorsLayout = 2131296509;
            
            // aapt resource value: 0x7f090102
            public const int ReviewTrailers = 2131296514;
            
            // aapt resource value: 0x7f090100
            public const int ReviewTrailersLabel = 2131296512;
            
            // aapt resource value: 0x7f090101
            public const int ReviewTrailersLayout = 2131296513;
            
            // aapt resource value: 0x7f09010f
            public const int RodsInstructions = 2131296527;
            
            // aapt resource value: 0x7f09020c
            public const int SecondListItemImage = 2131296780;
            
            // aapt resource value: 0x7f09016a
            public const int SendContentLayout = 2131296618;
            
            // aapt resource value: 0x7f090166
            public const int SendErrorMessage = 2131296614;
            
            // aapt resource value: 0x7f090160
            public const int SendHeader = 2131296608;
            
            // aapt resource value: 0x7f090169
            public const int SendHeading = 2131296617;
            
            // aapt resource value: 0x7f090161
            public const int SendHeadingDivider = 2131296609;
            
            // aapt resource value: 0x7f090163
            public const int SendInstructions = 2131296611;
            
            // aapt resource value: 0x7f090167
            public const int SendInternetRequired = 2131296615;
            
            // aapt resource value: 0x7f090168
            public const int SendMainContentLayout = 2131296616;
            
            // aapt resource value: 0x7f090165
            public const int SendSubmitButton = 2131296613;
            
            // aapt resource value: 0x7f090164
            public const int SendSyncButton = 2131296612;
            
            // aapt resource value: 0x7f090162
            public const int SendSyncLayout = 2131296610;
            
            // aapt resource value: 0x7f090055
            public const int SettingsCoDriverLabel = 2131296341;
            
            // aapt resource value: 0x7f090054
            public const int SettingsCoDriverLayout = 2131296340;
            
            // aapt resource value: 0x7f090056
            public const int SettingsCoDriverValue = 2131296342;
            
            // aapt resource value: 0x7f090052
            public const int SettingsDriverLabel = 2131296338;
            
            // aapt resource value: 0x7f090051
            public const int SettingsDriverLayout = 2131296337;
            
            // aapt resource value: 0x7f090053
            public const int SettingsDriverValue = 2131296339;
            
            // aapt resource value: 0x7f09005e
            public const int SettingsJurisdictionLabel = 2131296350;
            
            // aapt resource value: 0x7f09005d
            public const int SettingsJurisdictionLayout = 2131296349;
            
            // aapt resource value: 0x7f09005f
            public const int SettingsJurisdictionValue = 2131296351;
            
            // aapt resource value: 0x7f090061
            public const int SettingsShipDocsLabel = 2131296353;
            
            // aapt resource value: 0x7f090060
            public const int SettingsShipDocsLayout = 2131296352;
            
            // aapt resource value: 0x7f090062
            public const int SettingsShipDocsValue = 2131296354;
            
            // aapt resource value: 0x7f09005b
            public const int SettingsTrailersLabel = 2131296347;
            
            // aapt resource value: 0x7f09005a
            public const int SettingsTrailersLayout = 2131296346;
            
            // aapt resource value: 0x7f09005c
            public const int SettingsTrailersValue = 2131296348;
            
            // aapt resource value: 0x7f090058
            public const int SettingsTruckLabel = 2131296344;
            
            // aapt resource value: 0x7f090057
            public const int SettingsTruckLayout = 2131296343;
            
            // aapt resource value: 0x7f090059
            public const int SettingsTruckValue = 2131296345;
            
            // aapt resource value: 0x7f0901b8
            public const int SighInAccountStartTableLayout = 2131296696;
            
            // aapt resource value: 0x7f09019d
            public const int SighInAddTerminalAddressLayout = 2131296669;
            
            // aapt resource value: 0x7f0901c2
            public const int SighInDriversLicenseLayout = 2131296706;
            
            // aapt resource value: 0x7f0901af
            public const int SighInSetPasswordTableLayout = 2131296687;
            
            // aapt resource value: 0x7f0901ba
            public const int SignInAccountStartEmailAddress = 2131296698;
            
            // aapt resource value: 0x7f0901b9
            public const int SignInAccountStartEmailAddressLabel = 2131296697;
            
            // aapt resource value: 0x7f0901bf
            public const int SignInAccountStartError = 2131296703;
            
            // aapt resource value: 0x7f0901b7
            public const int SignInAccountStartInstructions = 2131296695;
            
            // aapt resource value: 0x7f0901b6
            public const int SignInAccountStartLayout = 2131296694;
            
            // aapt resource value: 0x7f0901be
            public const int SignInAccountStartNextButton = 2131296702;
            
            // aapt resource value: 0x7f0901bd
            public const int SignInAccountStartPassword = 2131296701;
            
            // aapt resource value: 0x7f0901bc
            public const int SignInAccountStartPasswordLabel = 2131296700;
            
            // aapt resource value: 0x7f0901bb
            public const int SignInAccountStartPasswordTableLayout = 2131296699;
            
            // aapt resource value: 0x7f09018d
            public const int SignInAddCarrierAddress1 = 2131296653;
            
            // aapt resource value: 0x7f09018c
            public const int SignInAddCarrierAddress1Label = 2131296652;
            
            // aapt resource value: 0x7f09018f
            public const int SignInAddCarrierAddress2 = 2131296655;
            
            // aapt resource value: 0x7f09018e
            public const int SignInAddCarrierAddress2Label = 2131296654;
            
            // aapt resource value: 0x7f090192
            public const int SignInAddCarrierCity = 2131296658;
            
            // aapt resource value: 0x7f090191
            public const int SignInAddCarrierCityLabel = 2131296657;
            
            // aapt resource value: 0x7f09019a
            public const int SignInAddCarrierError = 2131296666;
            
            // aapt resource value: 0x7f090189
            public const int SignInAddCarrierInstructions = 2131296649;
            
            // aapt resource value: 0x7f090188
            public const int SignInAddCarrierLayout = 2131296648;
            
            // aapt resource value: 0x7f09018b
            public const int SignInAddCarrierName = 2131296651;
            
            // aapt resource value: 0x7f09018a
            public const int SignInAddCarrierNameLabel = 2131296650;
            
            // aapt resource value: 0x7f090199
            public const int SignInAddCarrierNextButton = 2131296665;
            
            // aapt resource value: 0x7f090196
            public const int SignInAddCarrierPostalCode = 2131296662;
            
            // aapt resource value: 0x7f090195
            public const int SignInAddCarrierPostalCodeLabel = 2131296661;
            
            // aapt resource value: 0x7f090194
            public const int SignInAddCarrierState = 2131296660;
            
            // aapt resource value: 0x7f090193
            public const int SignInAddCarrierStateLabel = 2131296659;
            
            // aapt resource value: 0x7f090198
            public const int SignInAddCarrierTimezone = 2131296664;
            
            // aapt resource value: 0x7f090197
            public const int SignInAddCarrierTimezoneLabel = 2131296663;
            
            // aapt resource value: 0x7f0901cc
            public const int SignInAddDriversLicenseError = 2131296716;
            
            // aapt resource value: 0x7f0901cb
            public const int SignInAddDriversLicenseNextButton = 2131296715;
            
            // aapt resource value: 0x7f09019f
            public const int SignInAddTerminalAddress1 = 2131296671;
            
            // aapt resource value: 0x7f09019e
            public const int SignInAddTerminalAddress1Label = 2131296670;
            
            // aapt resource value: 0x7f0901a1
            public const int SignInAddTerminalAddress2 = 2131296673;
            
            // aapt resource value: 0x7f0901a0
            public const int SignInAddTerminalAddress2Label = 2131296672;
            
            // aapt resource value: 0x7f0901a3
            public const int SignInAddTerminalCity = 2131296675;
            
            // aapt resource value: 0x7f0901a2
            public const int SignInAddTerminalCityLabel = 2131296674;
            
            // aapt resource value: 0x7f0901ab
            public const int SignInAddTerminalError = 2131296683;
            
            // aapt resource value: 0x7f09019c
            public const int SignInAddTerminalInstructions = 2131296668;
            
            // aapt resource value: 0x7f09019b
            public const int SignInAddTerminalLayout = 2131296667;
            
            // aapt resource value: 0x7f0901aa
            public const int SignInAddTerminalNextButton = 2131296682;
            
            // aapt resource value: 0x7f0901a7
            public const int SignInAddTerminalPostalCode = 2131296679;
            
            // aapt resource value: 0x7f0901a6
            public const int SignInAddTerminalPostalCodeLabel = 2131296678;
            
            // aapt resource value: 0x7f0901a5
            public const int SignInAddTerminalState = 2131296677;
            
            // aapt resource value: 0x7f0901a4
            public const int SignInAddTerminalStateLabel = 2131296676;
            
            // aapt resource value: 0x7f0901a9
            public const int SignInAddTerminalTimezone = 2131296681;
            
            // aapt resource value: 0x7f0901a8
            public const int SignInAddTerminalTimezoneLabel = 2131296680;
            
            // aapt resource value: 0x7f0901c1
            public const int SignInAreDriverQuestion = 2131296705;
            
            // aapt resource value: 0x7f0901c3
            public const int SignInAreYouADriverLabel = 2131296707;
            
            // aapt resource value: 0x7f0901c4
            public const int SignInAreYouADriverToggleButton = 2131296708;
            
            // aapt resource value: 0x7f09016f
            public const int SignInCarrierNumber = 2131296623;
            
            // aapt resource value: 0x7f09016e
            public const int SignInCarrierNumberLabel = 2131296622;
            
            // aapt resource value: 0x7f09016d
            public const int SignInCarrierRegulatoryAuthority = 2131296621;
            
            // aapt resource value: 0x7f09016c
            public const int SignInCarrierRegulatoryAuthorityLabel = 2131296620;
            
            // aapt resource value: 0x7f090171
            public const int SignInDriverIdNumber = 2131296625;
            
            // aapt resource value: 0x7f090170
            public const int SignInDriverIdNumberLabel = 2131296624;
            
            // aapt resource value: 0x7f0901c0
            public const int SignInDriversLicenseLayout = 2131296704;
            
            // aapt resource value: 0x7f0901ca
            public const int SignInDriversLicenseNumber = 2131296714;
            
            // aapt resource value: 0x7f0901c9
            public const int SignInDriversLicenseNumberLabel = 2131296713;
            
            // aapt resource value: 0x7f0901c8
            public const int SignInDriversLicenseNumberRow = 2131296712;
            
            // aapt resource value: 0x7f0901c7
            public const int SignInDriversLicenseState = 2131296711;
            
            // aapt resource value: 0x7f0901c6
            public const int SignInDriversLicenseStateLabel = 2131296710;
            
            // aapt resource value: 0x7f0901c5
            public const int SignInDriversLicenseStateRow = 2131296709;
            
            // aapt resource value: 0x7f090184
            public const int SignInHomeTerminalListView = 2131296644;
            
            // aapt resource value: 0x7f0901e8
            public const int SignInInternetRequired = 2131296744;
            
            // aapt resource value: 0x7f09016b
            public const int SignInLayoutTop = 2131296619;
            
            // aapt resource value: 0x7f0901e6
            public const int SignInOfflineLoginButton = 2131296742;
            
            // aapt resource value: 0x7f0901e7
            public const int SignInOfflineLoginError = 2131296743;
            
            // aapt resource value: 0x7f0901e2
            public const int SignInOfflineLoginLayout = 2131296738;
            
            // aapt resource value: 0x7f0901e5
            public const int SignInOfflineLoginPassword = 2131296741;
            
            // aapt resource value: 0x7f0901e4
            public const int SignInOfflineLoginPasswordLabel = 2131296740;
            
            // aapt resource value: 0x7f0901e3
            public const int SignInOfflineLoginTableLayout = 2131296739;
            
            // aapt resource value: 0x7f0901d5
            public const int SignInPersonalInfoAddress1 = 2131296725;
            
            // aapt resource value: 0x7f0901d4
            public const int SignInPersonalInfoAddress1Label = 2131296724;
            
            // aapt resource value: 0x7f0901d7
            public const int SignInPersonalInfoAddress2 = 2131296727;
            
            // aapt resource value: 0x7f0901d6
            public const int SignInPersonalInfoAddress2Label = 2131296726;
            
            // aapt resource value: 0x7f0901df
            public const int SignInPersonalInfoCellPhone = 2131296735;
            
            // aapt resource value: 0x7f0901de
            public const int SignInPersonalInfoCellPhoneLabel = 2131296734;
            
            // aapt resource value: 0x7f0901d9
            public const int SignInPersonalInfoCity = 2131296729;
            
            // aapt resource value: 0x7f0901d8
            public const int SignInPersonalInfoCityLabel = 2131296728;
            
            // aapt resource value: 0x7f0901e1
            public const int SignInPersonalInfoError = 2131296737;
            
            // aapt resource value: 0x7f0901d1
            public const int SignInPersonalInfoFirstName = 2131296721;
            
            // aapt resource value: 0x7f0901d0
            public const int SignInPersonalInfoFirstNameLabel = 2131296720;
            
            // aapt resource value: 0x7f0901ce
            public const int SignInPersonalInfoInstructions = 2131296718;
            
            // aapt resource value: 0x7f0901d3
            public const int SignInPersonalInfoLastName = 2131296723;
            
            // aapt resource value: 0x7f0901d2
            public const int SignInPersonalInfoLastNameLabel = 2131296722;
            
            // aapt resource value: 0x7f0901cd
            public const int SignInPersonalInfoLayout = 2131296717;
            
            // aapt resource value: 0x7f0901dd
            public const int SignInPersonalInfoPostalCode = 2131296733;
            
            // aapt resource value: 0x7f0901dc
            public const int SignInPersonalInfoPostalCodeLabel = 2131296732;
            
            // aapt resource value: 0x7f0901e0
            public const int SignInPersonalInfoSignInButton = 2131296736;
            
            // aapt resource value: 0x7f0901db
            public const int SignInPersonalInfoState = 2131296731;
            
            // aapt resource value: 0x7f0901da
            public const int SignInPersonalInfoStateLabel = 2131296730;
            
            // aapt resource value: 0x7f0901cf
            public const int SignInPersonalInformationTableLayout = 2131296719;
            
            // aapt resource value: 0x7f090187
            public const int SignInSelectHomeTerminalError = 2131296647;
            
            // aapt resource value: 0x7f090183
            public const int SignInSelectHomeTerminalInstructions = 2131296643;
            
            // aapt resource value: 0x7f090182
            public const int SignInSelectHomeTerminalLayout = 2131296642;
            
            // aapt resource value: 0x7f090186
            public const int SignInSelectHomeTerminalNotListedButton = 2131296646;
            
            // aapt resource value: 0x7f090185
            public const int SignInSelectHomeTerminalUseSelectedButton = 2131296645;
            
            // aapt resource value: 0x7f0901b5
            public const int SignInSetPasswordError = 2131296693;
            
            // aapt resource value: 0x7f0901b1
            public const int SignInSetPasswordFirstPassword = 2131296689;
            
            // aapt resource value: 0x7f0901b0
            public const int SignInSetPasswordFirstPasswordLabel = 2131296688;
            
            // aapt resource value: 0x7f0901ad
            public const int SignInSetPasswordInstructions = 2131296685;
            
            // aapt resource value: 0x7f0901ac
            public const int SignInSetPasswordLayout = 2131296684;
            
            // aapt resource value: 0x7f0901b4
            public const int SignInSetPasswordNextButton = 2131296692;
            
            // aapt resource value: 0x7f0901b3
            public const int SignInSetPasswordSecondPassword = 2131296691;
            
            // aapt resource value: 0x7f0901b2
            public const int SignInSetPasswordSecondPasswordLabel = 2131296690;
            
            // aapt resource value: 0x7f090180
            public const int SignInSignInButton = 2131296640;
            
            // aapt resource value: 0x7f090181
            public const int SignInSignInError = 2131296641;
            
            // aapt resource value: 0x7f09017c
            public const int SignInSignInLayout = 2131296636;
            
            // aapt resource value: 0x7f09017f
            public const int SignInSignInPassword = 2131296639;
            
            // aapt resource value: 0x7f09017e
            public const int SignInSignInPasswordLabel = 2131296638;
            
            // aapt resource value: 0x7f09017d
            public const int SignInSignInTableLayout = 2131296637;
            
            // aapt resource value: 0x7f090177
            public const int SignInStartAddCarrierButton = 2131296631;
            
            // aapt resource value: 0x7f09017a
            public const int SignInStartAddDriverButton = 2131296634;
            
            // aapt resource value: 0x7f090175
            public const int SignInStartCarrierNotFoundErrorLayout = 2131296629;
            
            // aapt resource value: 0x7f090176
            public const int SignInStartCarrierNotFoundErrorMessage = 2131296630;
            
            // aapt resource value: 0x7f090178
            public const int SignInStartDriverNotFoundErrorLayout = 2131296632;
            
            // aapt resource value: 0x7f090179
            public const int SignInStartDriverNotFoundErrorMessage = 2131296633;
            
            // aapt resource value: 0x7f09017b
            public const int SignInStartError = 2131296635;
            
            // aapt resource value: 0x7f090173
            public const int SignInStartLayout = 2131296627;
            
            // aapt resource value: 0x7f090174
            public const int SignInStartNextButton = 2131296628;
            
            // aapt resource value: 0x7f090172
            public const int SignInViewFlipper = 2131296626;
            
            // aapt resource value: 0x7f0901ae
            public const int SingInSetPasswordInstructions2 = 2131296686;
            
            // aapt resource value: 0x7f090235
            public const int SplitLayout = 2131296821;
            
            // aapt resource value: 0x7f09011e
            public const int SubmitToServerButton = 2131296542;
            
            // aapt resource value: 0x7f0901f1
            public const int SupportingDocCaptureButton = 2131296753;
            
            // aapt resource value: 0x7f0901ea
            public const int SupportingDocDateSpinner = 2131296746;
            
            // aapt resource value: 0x7f0901f3
            public const int SupportingDocDeleteButton = 2131296755;
            
            // aapt resource value: 0x7f0901ed
            public const int SupportingDocHasTimeCheckbox = 2131296749;
            
            // aapt resource value: 0x7f0901f2
            public const int SupportingDocImageView = 2131296754;
            
            // aapt resource value: 0x7f0901f5
            public const int SupportingDocListAddNewButton = 2131296757;
            
            // aapt resource value: 0x7f0901f4
            public const int SupportingDocListDateSpinner = 2131296756;
            
            // aapt resource value: 0x7f0901f6
            public const int SupportingDocListList = 2131296758;
            
            // aapt resource value: 0x7f0901f0
            public const int SupportingDocLocation = 2131296752;
            
            // aapt resource value: 0x7f0901e9
            public const int SupportingDocSaveButton = 2131296745;
            
            // aapt resource value: 0x7f0901ee
            public const int SupportingDocTimePicker = 2131296750;
            
            // aapt resource value: 0x7f0901ef
            public const int SupportingDocTimezoneSpinner = 2131296751;
            
            // aapt resource value: 0x7f0901ec
            public const int SupportingDocTypeOther = 2131296748;
            
            // aapt resource value: 0x7f0901eb
            public const int SupportingDocTypeSpinner = 2131296747;
            
            // aapt resource value: 0x7f090273
            public const int TimeNavButtons = 2131296883;
            
            // aapt resource value: 0x7f090287
            public const int TimelineButtonsListView = 2131296903;
            
            // aapt resource value: 0x7f090286
            public const int TimelineCoDriverCancelButton = 2131296902;
            
            // aapt resource value: 0x7f090283
            public const int TimelineCoDriverEmployeeNumber = 2131296899;
            
            // aapt resource value: 0x7f090282
            public const int TimelineCoDriverEmployeeNumberLabel = 2131296898;
            
            // aapt resource value: 0x7f090281
            public const int TimelineCoDriverEmployeeNumberRow = 2131296897;
            
            // aapt resource value: 0x7f090280
            public const int TimelineCoDriverFirstName = 2131296896;
            
            // aapt resource value: 0x7f09027f
            public const int TimelineCoDriverFirstNameLabel = 2131296895;
            
            // aapt resource value: 0x7f09027e
            public const int TimelineCoDriverFirstNameRow = 2131296894;
            
            // aapt resource value: 0x7f09027d
            public const int TimelineCoDriverLastName = 2131296893;
            
            // aapt resource value: 0x7f09027c
            public const int TimelineCoDriverLastNameLabel = 2131296892;
            
            // aapt resource value: 0x7f09027b
            public const int TimelineCoDriverLastNameRow = 2131296891;
            
            // aapt resource value: 0x7f09027a
            public const int TimelineCoDriverNext = 2131296890;
            
            // aapt resource value: 0x7f090285
            public const int TimelineCoDriverNoneButton = 2131296901;
            
            // aapt resource value: 0x7f090279
            public const int TimelineCoDriverPrior = 2131296889;
            
            // aapt resource value: 0x7f090284
            public const int TimelineCoDriverSaveButton = 2131296900;
            
            // aapt resource value: 0x7f090277
            public const int TimelineCoDriverTimeLabel = 2131296887;
            
            // aapt resource value: 0x7f090276
            public const int TimelineCoDriverTimeRow = 2131296886;
            
            // aapt resource value: 0x7f090278
            public const int TimelineCoDriverTimestamp = 2131296888;
            
            // aapt resource value: 0x7f0901f8
            public const int TimelineHowToAddButton = 2131296760;
            
            // aapt resource value: 0x7f0901fd
            public const int TimelineHowToCloseButton = 2131296765;
            
            // aapt resource value: 0x7f0901fa
            public const int TimelineHowToDeleteButton = 2131296762;
            
            // aapt resource value: 0x7f0901fc
            public const int TimelineHowToDontShowAgainCheckbox = 2131296764;
            
            // aapt resource value: 0x7f0901fb
            public const int TimelineHowToMultiselectButton = 2131296763;
            
            // aapt resource value: 0x7f0901f9
            public const int TimelineHowToUpdateButton = 2131296761;
            
            // aapt resource value: 0x7f09028f
            public const int TimelineHowToVideoView = 2131296911;
            
            // aapt resource value: 0x7f0901f7
            public const int TimelineMainLayout = 2131296759;
            
            // aapt resource value: 0x7f09028d
            public const int TimelineSettingCancelButton = 2131296909;
            
            // aapt resource value: 0x7f090275
            public const int TimelineSettingNext = 2131296885;
            
            // aapt resource value: 0x7f09028c
            public const int TimelineSettingNoneButton = 2131296908;
            
            // aapt resource value: 0x7f090274
            public const int TimelineSettingPrior = 2131296884;
            
            // aapt resource value: 0x7f09028b
            public const int TimelineSettingSaveButton = 2131296907;
            
            // aapt resource value: 0x7f090271
            public const int TimelineSettingTimeLabel = 2131296881;
            
            // aapt resource value: 0x7f090270
            public const int TimelineSettingTimeRow = 2131296880;
            
            // aapt resource value: 0x7f090272
            public const int TimelineSettingTimestamp = 2131296882;
            
            // aapt resource value: 0x7f09028a
            public const int TimelineSettingValue = 2131296906;
            
            // aapt resource value: 0x7f090289
            public const int TimelineSettingValueLabel = 2131296905;
            
            // aapt resource value: 0x7f090288
            public const int TimelineSettingValueRow = 2131296904;
            
            // aapt resource value: 0x7f0900d1
            public const int TopLayout = 2131296465;
            
            // aapt resource value: 0x7f09011f
            public const int TruckNotAvailableButton = 2131296543;
            
            // aapt resource value: 0x7f09020f
            public const int UpdateStatusText1 = 2131296783;
            
            // aapt resource value: 0x7f090210
            public const int UpdateStatusText2 = 2131296784;
            
            // aapt resource value: 0x7f09028e
            public const int VideoMasterLayout = 2131296910;
            
            // aapt resource value: 0x7f090111
            public const int ViewRodsButton = 2131296529;
            
            // aapt resource value: 0x7f0900b1
            public const int WaitingLayout = 2131296433;
            
            // aapt resource value: 0x7f0900b2
            public const int WaitingProgressView = 2131296434;
            
            // aapt resource value: 0x7f090030
            public const int action_bar = 2131296304;
            
            // aapt resource value: 0x7f090001
            public const int action_bar_activity_content = 2131296257;
            
            // aapt resource value: 0x7f09002f
            public const int action_bar_container = 2131296303;
            
            // aapt resource value: 0x7f090033
            public const int action_bar_overlay_layout = 2131296307;
            
            // aapt resource value: 0x7f09002e
            public const int action_bar_root = 2131296302;
            
            // aapt resource value: 0x7f090037
            public const int action_bar_subtitle = 2131296311;
            
            // aapt resource value: 0x7f090036
            public const int action_bar_title = 2131296310;
            
            // aapt resource value: 0x7f090031
            public const int action_context_bar = 2131296305;
            
            // aapt resource value: 0x7f090293
            public const int action_help = 2131296915;
            
            // aapt resource value: 0x7f090002
            public const int action_menu_divider = 2131296258;
            
            // aapt resource value: 0x7f090003
            public const int action_menu_presenter = 2131296259;
            
            // aapt resource value: 0x7f090038
            public const int action_mode_close_button = 2131296312;
            
            // aapt resource value: 0x7f090290
            public const int action_settings = 2131296912;
            
            // aapt resource value: 0x7f090292
            public const int action_submit = 2131296914;
            
            // aapt resource value: 0x7f090291
            public const int action_synchwitheld = 2131296913;
            
            // aapt resource value: 0x7f090294
            public const int action_viewunidentifieddriverprofile = 2131296916;
            
            // aapt resource value: 0x7f090039
            public const int activity_chooser_view_content = 2131296313;
            
            // aapt resource value: 0x7f090008
            public const int alignBounds = 2131296264;
            
            // aapt resource value: 0x7f090009
            public const int alignMargins = 2131296265;
            
            // aapt resource value: 0x7f090021
            public const int always = 2131296289;
            
            // aapt resource value: 0x7f0900b7
            public const int ap1 = 2131296439;
            
            // aapt resource value: 0x7f0900b8
            public const int ap2 = 2131296440;
            
            // aapt resource value: 0x7f0900b9
            public const int ap3 = 2131296441;
            
            // aapt resource value: 0x7f0900ba
            public const int ap4 = 2131296442;
            
            // aapt resource value: 0x7f0900bb
            public const int ap5 = 2131296443;
            
            // aapt resource value: 0x7f09002b
            public const int bad = 2131296299;
            
            // aapt resource value: 0x7f090028
            public const int beginning = 2131296296;
            
            // aapt resource value: 0x7f09000a
            public const int bottom = 2131296266;
            
            // aapt resource value: 0x7f0900c8
            public const int buttonCertify = 2131296456;
            
            // aapt resource value: 0x7f0900cb
            public const int buttonDriving = 2131296459;
            
            // aapt resource value: 0x7f09011a
            public const int buttonEnforcementViewDvirs = 2131296538;
            
            // aapt resource value: 0x7f090119
            public const int buttonEnforcementViewLogs = 2131296537;
            
            // aapt resource value: 0x7f09011b
            public const int buttonEnforcementViewUdp = 2131296539;
            
            // aapt resource value: 0x7f09011c
            public const int buttonInspectionComplete = 2131296540;
            
            // aapt resource value: 0x7f0900c7
            public const int buttonOffDuty = 2131296455;
            
            // aapt resource value: 0x7f0900cd
            public const int buttonOnDuty = 2131296461;
            
            // aapt resource value: 0x7f0900ca
            public const int buttonPersonalUse = 2131296458;
            
            // aapt resource value: 0x7f0900ce
            public const int buttonPostTrip = 2131296462;
            
            // aapt resource value: 0x7f0900cc
            public const int buttonPreTrip = 2131296460;
            
            // aapt resource value: 0x7f0900c9
            public const int buttonSleeper = 2131296457;
            
            // aapt resource value: 0x7f09000b
            public const int center = 2131296267;
            
            // aapt resource value: 0x7f09000c
            public const int center_horizontal = 2131296268;
            
            // aapt resource value: 0x7f09000d
            public const int center_vertical = 2131296269;
            
            // aapt resource value: 0x7f090041
            public const int checkbox = 2131296321;
            
            // aapt resource value: 0x7f09000e
            public const int clip_horizontal = 2131296270;
            
            // aapt resource value: 0x7f09000f
            public const int clip_vertical = 2131296271;
            
            // aapt resource value: 0x7f090022
            public const int collapseActionView = 2131296290;
            
            // aapt resource value: 0x7f090212
            public const int content_frame = 2131296786;
            
            // aapt resource value: 0x7f09021b
            public const int corruptButtonLayout = 2131296795;
            
            // aapt resource value: 0x7f09021a
            public const int corruptDescription = 2131296794;
            
            // aapt resource value: 0x7f09021d
            public const int corruptExitButton = 2131296797;
            
            // aapt resource value: 0x7f09021c
            public const int corruptFixButton = 2131296796;
            
            // aapt resource value: 0x7f090219
            public const int corruptHeading = 2131296793;
            
            // aapt resource value: 0x7f09003c
            public const int default_activity_button = 2131296316;
            
            // aapt resource value: 0x7f09022e
            public const int defectRepairButtonsRow1 = 2131296814;
            
            // aapt resource value: 0x7f090026
            public const int dialog = 2131296294;
            
            // aapt resource value: 0x7f09001b
            public const int disableHome = 2131296283;
            
            // aapt resource value: 0x7f090065
            public const int discard = 2131296357;
            
            // aapt resource value: 0x7f090211
            public const int drawer_layout = 2131296785;
            
            // aapt resource value: 0x7f090027
            public const int dropdown = 2131296295;
            
            // aapt resource value: 0x7f090044
            public const int edit_query = 2131296324;
            
            // aapt resource value: 0x7f090010
            public const int end = 2131296272;
            
            // aapt resource value: 0x7f09003a
            public const int expand_activities_button = 2131296314;
            
            // aapt resource value: 0x7f090040
            public const int expanded_menu = 2131296320;
            
            // aapt resource value: 0x7f090011
            public const int fill = 2131296273;
            
            // aapt resource value: 0x7f090012
            public const int fill_horizontal = 2131296274;
            
            // aapt resource value: 0x7f090013
            public const int fill_vertical = 2131296275;
            
            // aapt resource value: 0x7f09002c
            public const int good = 2131296300;
            
            // aapt resource value: 0x7f090000
            public const int home = 2131296256;
            
            // aapt resource value: 0x7f09001c
            public const int homeAsUp = 2131296284;
            
            // aapt resource value: 0x7f090006
            public const int horizontal = 2131296262;
            
            // aapt resource value: 0x7f09003e
            public const int icon = 2131296318;
            
            // aapt resource value: 0x7f090023
            public const int ifRoom = 2131296291;
            
            // aapt resource value: 0x7f09003b
            public const int image = 2131296315;
            
            // aapt resource value: 0x7f09012d
            public const int imageView1 = 2131296557;
            
            // aapt resource value: 0x7f09026d
            public const int jurisdictionButtons = 2131296877;
            
            // aapt resource value: 0x7f09026f
            public const int jurisdictionRadioGroup = 2131296879;
            
            // aapt resource value: 0x7f09026e
            public const int jurisdictionScrollView = 2131296878;
            
            // aapt resource value: 0x7f0900b3
            public const int layoutDrivingRemaining = 2131296435;
            
            // aapt resource value: 0x7f0900c6
            public const int layoutDutyButtons = 2131296454;
            
            // aapt resource value: 0x7f090118
            public const int layoutEnforcementButtons = 2131296536;
            
            // aapt resource value: 0x7f090114
            public const int layoutHeader = 2131296532;
            
            // aapt resource value: 0x7f0900ab
            public const int layoutNotifications = 2131296427;
            
            // aapt resource value: 0x7f0900bc
            public const int layoutRestCountUp = 2131296444;
            
            // aapt resource value: 0x7f0900c0
            public const int layoutRestCountUpBars = 2131296448;
            
            // aapt resource value: 0x7f0900af
            public const int layoutStatusBars = 2131296431;
            
            // aapt resource value: 0x7f090014
            public const int left = 2131296276;
            
            // aapt resource value: 0x7f090213
            public const int left_drawer = 2131296787;
            
            // aapt resource value: 0x7f09009a
            public const int linearLayout1 = 2131296410;
            
            // aapt resource value: 0x7f090018
            public const int listMode = 2131296280;
            
            // aapt resource value: 0x7f0901fe
            public const int list_header_title = 2131296766;
            
            // aapt resource value: 0x7f09003d
            public const int list_item = 2131296317;
            
            // aapt resource value: 0x7f0901ff
            public const int list_item_title = 2131296767;
            
            // aapt resource value: 0x7f0900b6
            public const int mainAvailableLimit = 2131296438;
            
            // aapt resource value: 0x7f0900bf
            public const int mainRestProgress = 2131296447;
            
            // aapt resource value: 0x7f090295
            public const int menu_refresh = 2131296917;
            
            // aapt resource value: 0x7f090029
            public const int middle = 2131296297;
            
            // aapt resource value: 0x7f09020e
            public const int myButton = 2131296782;
            
            // aapt resource value: 0x7f09002d
            public const int neutral = 2131296301;
            
            // aapt resource value: 0x7f090024
            public const int never = 2131296292;
            
            // aapt resource value: 0x7f09002a
            public const int none = 2131296298;
            
            // aapt resource value: 0x7f090019
            public const int normal = 2131296281;
            
            // aapt resource value: 0x7f090063
            public const int pager = 2131296355;
            
            // aapt resource value: 0x7f090004
            public const int progress_circular = 2131296260;
            
            // aapt resource value: 0x7f090005
            public const int progress_horizontal = 2131296261;
            
            // aapt resource value: 0x7f090043
            public const int radio = 2131296323;
            
            // aapt resource value: 0x7f09014e
            public const int relativeLayout1 = 2131296590;
            
            // aapt resource value: 0x7f090015
            public const int right = 2131296277;
            
            // aapt resource value: 0x7f09015f
            public const int rodsListView = 2131296607;
            
            // aapt resource value: 0x7f090066
            public const int rotateLeft = 2131296358;
            
            // aapt resource value: 0x7f090067
            public const int rotateRight = 2131296359;
            
            // aapt resource value: 0x7f0900c1
            public const int rp1 = 2131296449;
            
            // aapt resource value: 0x7f0900c2
            public const int rp2 = 2131296450;
            
            // aapt resource value: 0x7f0900c3
            public const int rp3 = 2131296451;
            
            // aapt resource value: 0x7f0900c4
            public const int rp4 = 2131296452;
            
            // aapt resource value: 0x7f0900c5
            public const int rp5 = 2131296453;
            
            // aapt resource value: 0x7f090064
            public const int save = 2131296356;
            
            // aapt resource value: 0x7f0900d9
            public const int scrollView1 = 2131296473;
            
            // aapt resource value: 0x7f090046
            public const int search_badge = 2131296326;
            
            // aapt resource value: 0x7f090045
            public const int search_bar = 2131296325;
            
            // aapt resource value: 0x7f090047
            public const int search_button = 2131296327;
            
            // aapt resource value: 0x7f09004c
            public const int search_close_btn = 2131296332;
            
            // aapt resource value: 0x7f090048
            public const int search_edit_frame = 2131296328;
            
            // aapt resource value: 0x7f09004e
            public const int search_go_btn = 2131296334;
            
            // aapt resource value: 0x7f090049
            public const int search_mag_icon = 2131296329;
            
            // aapt resource value: 0x7f09004a
            public const int search_plate = 2131296330;
            
            // aapt resource value: 0x7f09004b
            public const int search_src_text = 2131296331;
            
            // aapt resource value: 0x7f09004f
            public const int search_voice_btn = 2131296335;
            
            // aapt resource value: 0x7f090042
            public const int shortcut = 2131296322;
            
            // aapt resource value: 0x7f09001d
            public const int showCustom = 2131296285;
            
            // aapt resource value: 0x7f09001e
            public const int showHome = 2131296286;
            
            // aapt resource value: 0x7f09001f
            public const int showTitle = 2131296287;
            
            // aapt resource value: 0x7f0900aa
            public const int sliding_layout = 2131296426;
            
            // aapt resource value: 0x7f090032
            public const int split_action_bar = 2131296306;
            
            // aapt resource value: 0x7f090016
            public const int start = 2131296278;
            
            // aapt resource value: 0x7f09004d
            public const int submit_area = 2131296333;
            
            // aapt resource value: 0x7f09001a
            public const int tabMode = 2131296282;
            
            // aapt resource value: 0x7f0900da
            public const int tableLayout1 = 2131296474;
            
            // aapt resource value: 0x7f0900db
            public const int tableRow1 = 2131296475;
            
            // aapt resource value: 0x7f0900f7
            public const int tableRow10 = 2131296503;
            
            // aapt resource value: 0x7f090103
            public const int tableRow11 = 2131296515;
            
            // aapt resource value: 0x7f0900de
            public const int tableRow2 = 2131296478;
            
            // aapt resource value: 0x7f090126
            public const int tableRow3 = 2131296550;
            
            // aapt resource value: 0x7f090190
            public const int tableRow4 = 2131296656;
            
            // aapt resource value: 0x7f0900e1
            public const int tableRow5 = 2131296481;
            
            // aapt resource value: 0x7f0900fb
            public const int tableRow6 = 2131296507;
            
            // aapt resource value: 0x7f0900ea
            public const int tableRow7 = 2131296490;
            
            // aapt resource value: 0x7f0900ff
            public const int tableRow8 = 2131296511;
            
            // aapt resource value: 0x7f0900e6
            public const int tableRow9 = 2131296486;
            
            // aapt resource value: 0x7f09010a
            public const int tableRow96 = 2131296522;
            
            // aapt resource value: 0x7f09010c
            public const int tableRow97 = 2131296524;
            
            // aapt resource value: 0x7f09010e
            public const int tableRow98 = 2131296526;
            
            // aapt resource value: 0x7f090110
            public const int tableRow99 = 2131296528;
            
            // aapt resource value: 0x7f0900f3
            public const int tableRowAlterations = 2131296499;
            
            // aapt resource value: 0x7f0900ed
            public const int tableRowRemarks = 2131296493;
            
            // aapt resource value: 0x7f090223
            public const int textView = 2131296803;
            
            // aapt resource value: 0x7f0900a7
            public const int textView1 = 2131296423;
            
            // aapt resource value: 0x7f09012e
            public const int textView2 = 2131296558;
            
            // aapt resource value: 0x7f0900e9
            public const int textView41 = 2131296489;
            
            // aapt resource value: 0x7f090151
            public const int textViewSpacer = 2131296593;
            
            // aapt resource value: 0x7f09003f
            public const int title = 2131296319;
            
            // aapt resource value: 0x7f090017
            public const int top = 2131296279;
            
            // aapt resource value: 0x7f090034
            public const int top_action_bar = 2131296308;
            
            // aapt resource value: 0x7f0900b4
            public const int txtAvailableHeading = 2131296436;
            
            // aapt resource value: 0x7f0900b5
            public const int txtAvailableSubHeading = 2131296437;
            
            // aapt resource value: 0x7f090116
            public const int txtEnforcementHeading = 2131296534;
            
            // aapt resource value: 0x7f090117
            public const int txtEnforcementSubHeading = 2131296535;
            
            // aapt resource value: 0x7f090115
            public const int txtEnforcementTitle = 2131296533;
            
            // aapt resource value: 0x7f0900bd
            public const int txtRestHeading = 2131296445;
            
            // aapt resource value: 0x7f0900be
            public const int txtRestSubHeading = 2131296446;
            
            // aapt resource value: 0x7f090035
            public const int up = 2131296309;
            
            // aapt resource value: 0x7f090020
            public const int useLogo = 2131296288;
            
            // aapt resource value: 0x7f090007
            public const int vertical = 2131296263;
            
            // aapt resource value: 0x7f090025
            public const int withText = 2131296293;
            
            // aapt resource value: 0x7f090296
            public const int AbortButton = 2131296918;
            
            // aapt resource value: 0x7f090297
            public const int ActivateError = 2131296919;
            
            // aapt resource value: 0x7f090298
            public const int ActivatedError = 2131296920;
            
            // aapt resource value: 0x7f090299
            public const int ActivatedInternetRequired = 2131296921;
            
            // aapt resource value: 0x7f09029a
            public const int AddTruckButton = 2131296922;
            
            // aapt resource value: 0x7f09029b
            public const int AddTruckCancelButton = 2131296923;
            
            // aapt resource value: 0x7f09029c
            public const int AddTruckDistanceUnitSpinner = 2131296924;
            
            // aapt resource value: 0x7f09029d
            public const int AddTruckError = 2131296925;
            
            // aapt resource value: 0x7f09029e
            public const int AddTruckInternetRequired = 2131296926;
            
            // aapt resource value: 0x7f09029f
            public const int AdditionalDutyEditLayout = 2131296927;
            
            // aapt resource value: 0x7f0902a0
            public const int BtnCoDriverChangeCancel = 2131296928;
            
            // aapt resource value: 0x7f0902a1
            public const int BtnCoDriverChangeNone = 2131296929;
            
            // aapt resource value: 0x7f0902a2
            public const int BtnCoDriverChangeSave = 2131296930;
            
            // aapt resource value: 0x7f0902a3
            public const int BtnDefectAdd = 2131296931;
            
            // aapt resource value: 0x7f0902a4
            public const int BtnDefectAddCancel = 2131296932;
            
            // aapt resource value: 0x7f0902a5
            public const int BtnDefectRepairedCancel = 2131296933;
            
            // aapt resource value: 0x7f0902a6
            public const int BtnDefectRepairedClear = 2131296934;
            
            // aapt resource value: 0x7f0902a7
            public const int BtnDefectRepairedMechanic = 2131296935;
            
            // aapt resource value: 0x7f0902a8
            public const int BtnDefectRepairedOperator = 2131296936;
            
            // aapt resource value: 0x7f0902a9
            public const int BtnDefectRepairedUnresolved = 2131296937;
            
            // aapt resource value: 0x7f0902aa
            public const int BtnJurisdictionCancel = 2131296938;
            
            // aapt resource value: 0x7f0902ab
            public const int BtnJurisdictionOK = 2131296939;
            
            // aapt resource value: 0x7f0902ac
            public const int CoDriversFlowLayout = 2131296940;
            
            // aapt resource value: 0x7f0902ad
            public const int ContactSupportButton = 2131296941;
            
            // aapt resource value: 0x7f0902ae
            public const int DayButtonsLayout = 2131296942;
            
            // aapt resource value: 0x7f0902af
            public const int DetachButton = 2131296943;
            
            // aapt resource value: 0x7f0902b0
            public const int DevicePinEditText = 2131296944;
            
            // aapt resource value: 0x7f0902b1
            public const int DeviceSerialNumberEditText = 2131296945;
            
            // aapt resource value: 0x7f0902b2
            public const int DoneDetails = 2131296946;
            
            // aapt resource value: 0x7f0902b3
            public const int DoneSummary = 2131296947;
            
            // aapt resource value: 0x7f0902b4
            public const int DownloadFileError = 2131296948;
            
            // aapt resource value: 0x7f0902b5
            public const int DriverId = 2131296949;
            
            // aapt resource value: 0x7f0902b6
            public const int DutyGridControl = 2131296950;
            
            // aapt resource value: 0x7f0902b7
            public const int DutyTotalsFlowLayout = 2131296951;
            
            // aapt resource value: 0x7f0902b8
            public const int GetActivationFileButton = 2131296952;
            
            // aapt resource value: 0x7f0902b9
            public const int GetActivationFileInternetRequired = 2131296953;
            
            // aapt resource value: 0x7f0902ba
            public const int GoHomeButton = 2131296954;
            
            // aapt resource value: 0x7f0902bb
            public const int JoinTruckError = 2131296955;
            
            // aapt resource value: 0x7f0902bc
            public const int JoinTruckOkButton = 2131296956;
            
            // aapt resource value: 0x7f0902bd
            public const int JoinTruckPasswordEditField = 2131296957;
            
            // aapt resource value: 0x7f0902be
            public const int LayoutTop = 2131296958;
            
            // aapt resource value: 0x7f0902bf
            public const int LengthRestriction = 2131296959;
            
            // aapt resource value: 0x7f0902c0
            public const int MismatchDescription = 2131296960;
            
            // aapt resource value: 0x7f0902c1
            public const int RODSOutputListView = 2131296961;
            
            // aapt resource value: 0x7f0902c2
            public const int ReactivateButton = 2131296962;
            
            // aapt resource value: 0x7f0902c3
            public const int RecapLayout = 2131296963;
            
            // aapt resource value: 0x7f0902c4
            public const int ReviewRodsOutputButton = 2131296964;
            
            // aapt resource value: 0x7f0902c5
            public const int ReviewSupportingDocButton = 2131296965;
            
            // aapt resource value: 0x7f0902c6
            public const int ShippingDocsFlowLayout = 2131296966;
            
            // aapt resource value: 0x7f0902c7
            public const int SignInLoginError = 2131296967;
            
            // aapt resource value: 0x7f0902c8
            public const int SignInLoginPassword = 2131296968;
            
            // aapt resource value: 0x7f0902c9
            public const int SignInSelectTerminalError = 2131296969;
            
            // aapt resource value: 0x7f0902ca
            public const int SignInTerminalListView = 2131296970;
            
            // aapt resource value: 0x7f0902cb
            public const int SignInTerminalNotListedButton = 2131296971;
            
            // aapt resource value: 0x7f0902cc
            public const int SignInUseSelectedTerminalButton = 2131296972;
            
            // aapt resource value: 0x7f0902cd
            public const int StartError = 2131296973;
            
            // aapt resource value: 0x7f0902ce
            public const int StartInternetRequired = 2131296974;
            
            // aapt resource value: 0x7f0902cf
            public const int StartNextButton = 2131296975;
            
            // aapt resource value: 0x7f0902d0
            public const int TractorsFlowLayout = 2131296976;
            
            // aapt resource value: 0x7f0902d1
            public const int TrailersFlowLayout = 2131296977;
            
            // aapt resource value: 0x7f0902d2
            public const int TruckNumberEditText = 2131296978;
            
            // aapt resource value: 0x7f0902d3
            public const int TruckNumberTextView = 2131296979;
            
            // aapt resource value: 0x7f0902d4
            public const int TruckVinEditText = 2131296980;
            
            // aapt resource value: 0x7f0902d5
            public const int TryAgainButton = 2131296981;
            
            // aapt resource value: 0x7f0902d6
            public const int UnitNumber = 2131296982;
            
            // aapt resource value: 0x7f0902d7
            public const int UpdateTruckDistanceUnitSpinner = 2131296983;
            
            // aapt resource value: 0x7f0902d8
            public const int UpdateTruckError = 2131296984;
            
            // aapt resource value: 0x7f0902d9
            public const int UpdateTruckInternetRequired = 2131296985;
            
            // aapt resource value: 0x7f0902da
            public const int UpgradeButton = 2131296986;
            
            // aapt resource value: 0x7f0902db
            public const int UpgradeError = 2131296987;
            
            // aapt resource value: 0x7f0902dc
            public const int UpgradeInternetRequired = 2131296988;
            
            // aapt resource value: 0x7f0902dd
            public const int UseExistingButton = 2131296989;
            
            // aapt resource value: 0x7f0902de
            public const int UseNewButton = 2131296990;
            
            // aapt resource value: 0x7f0902df
            public const int action_sync = 2131296991;
            
            // aapt resource value: 0x7f0902e0
            public const int availableDrivingProgress = 2131296992;
            
            // aapt resource value: 0x7f0902e1
            public const int btnAddNote = 2131296993;
            
            // aapt resource value: 0x7f0902e2
            public const int btnAllowDriving = 2131296994;
            
            // aapt resource value: 0x7f0902e3
            public const int btnCertify = 2131296995;
            
            // aapt resource value: 0x7f0902e4
            public const int btnClose = 2131296996;
            
            // aapt resource value: 0x7f0902e5
            public const int btnCodriver = 2131296997;
            
            // aapt resource value: 0x7f0902e6
            public const int btnDriver = 2131296998;
            
            // aapt resource value: 0x7f0902e7
            public const int btnJurisdiction = 2131296999;
            
            // aapt resource value: 0x7f0902e8
            public const int btnNextEventJurisdiction = 2131297000;
            
            // aapt resource value: 0x7f0902e9
            public const int btnNextJurisdictionChange = 2131297001;
            
            // aapt resource value: 0x7f0902ea
            public const int btnNexttimelineCoDriverChange = 2131297002;
            
            // aapt resource value: 0x7f0902eb
            public const int btnOffDuty = 2131297003;
            
            // aapt resource value: 0x7f0902ec
            public const int btnOnDuty = 2131297004;
            
            // aapt resource value: 0x7f0902ed
            public const int btnPostTrip = 2131297005;
            
            // aapt resource value: 0x7f0902ee
            public const int btnPreTrip = 2131297006;
            
            // aapt resource value: 0x7f0902ef
            public const int btnPriorEventJurisdiction = 2131297007;
            
            // aapt resource value: 0x7f0902f0
            public const int btnPriorJurisdictionChange = 2131297008;
            
            // aapt resource value: 0x7f0902f1
            public const int btnPriortimelineCoDriverChange = 2131297009;
            
            // aapt resource value: 0x7f0902f2
            public const int btnShipDoc = 2131297010;
            
            // aapt resource value: 0x7f0902f3
            public const int btnSleeper = 2131297011;
            
            // aapt resource value: 0x7f0902f4
            public const int btnTrailerNumber = 2131297012;
            
            // aapt resource value: 0x7f0902f5
            public const int btnTruckNumber = 2131297013;
            
            // aapt resource value: 0x7f0902f6
            public const int btncancel = 2131297014;
            
            // aapt resource value: 0x7f0902f7
            public const int btnok = 2131297015;
            
            // aapt resource value: 0x7f0902f8
            public const int button_add_defect = 2131297016;
            
            // aapt resource value: 0x7f0902f9
            public const int button_add_pretrip_defect = 2131297017;
            
            // aapt resource value: 0x7f0902fa
            public const int button_done = 2131297018;
            
            // aapt resource value: 0x7f0902fb
            public const int button_iFailed = 2131297019;
            
            // aapt resource value: 0x7f0902fc
            public const int button_iInspected = 2131297020;
            
            // aapt resource value: 0x7f0902fd
            public const int button_repair_defect = 2131297021;
            
            // aapt resource value: 0x7f0902fe
            public const int button_repair_pretrip_defect = 2131297022;
            
            // aapt resource value: 0x7f0902ff
            public const int button_scout_sync = 2131297023;
            
            // aapt resource value: 0x7f090300
            public const int button_signout = 2131297024;
            
            // aapt resource value: 0x7f090301
            public const int button_submit = 2131297025;
            
            // aapt resource value: 0x7f090302
            public const int cancel_button = 2131297026;
            
            // aapt resource value: 0x7f090303
            public const int capturecorruptFluxFixButton = 2131297027;
            
            // aapt resource value: 0x7f090304
            public const int certInstructionOne = 2131297028;
            
            // aapt resource value: 0x7f090305
            public const int chatWebview = 2131297029;
            
            // aapt resource value: 0x7f090306
            public const int checkOffList_Table = 2131297030;
            
            // aapt resource value: 0x7f090307
            public const int communicateCancelButton = 2131297031;
            
            // aapt resource value: 0x7f090308
            public const int communicateStatus = 2131297032;
            
            // aapt resource value: 0x7f090309
            public const int corruptFluxExitButton = 2131297033;
            
            // aapt resource value: 0x7f09030a
            public const int defectlist_postTrip = 2131297034;
            
            // aapt resource value: 0x7f09030b
            public const int defectlist_preTrip = 2131297035;
            
            // aapt resource value: 0x7f09030c
            public const int driverLicenseCancelButton = 2131297036;
            
            // aapt resource value: 0x7f09030d
            public const int driverLicenseNumber = 2131297037;
            
            // aapt resource value: 0x7f09030e
            public const int driverLicenseSaveButton = 2131297038;
            
            // aapt resource value: 0x7f09030f
            public const int driversLicenseState = 2131297039;
            
            // aapt resource value: 0x7f090310
            public const int driving1 = 2131297040;
            
            // aapt resource value: 0x7f090311
            public const int driving2 = 2131297041;
            
            // aapt resource value: 0x7f090312
            public const int driving3 = 2131297042;
            
            // aapt resource value: 0x7f090313
            public const int driving4 = 2131297043;
            
            // aapt resource value: 0x7f090314
            public const int driving5 = 2131297044;
            
            // aapt resource value: 0x7f090315
            public const int editreason = 2131297045;
            
            // aapt resource value: 0x7f090316
            public const int enforcementDate = 2131297046;
            
            // aapt resource value: 0x7f090317
            public const int enforcementSaveBtn = 2131297047;
            
            // aapt resource value: 0x7f090318
            public const int enforcementStatusSubHeading = 2131297048;
            
            // aapt resource value: 0x7f090319
            public const int enforcementUdp = 2131297049;
            
            // aapt resource value: 0x7f09031a
            public const int enforcementView1Btn = 2131297050;
            
            // aapt resource value: 0x7f09031b
            public const int enforcementView2Btn = 2131297051;
            
            // aapt resource value: 0x7f09031c
            public const int howToAddBtn = 2131297052;
            
            // aapt resource value: 0x7f09031d
            public const int howToCloseBtn = 2131297053;
            
            // aapt resource value: 0x7f09031e
            public const int howToDeleteBtn = 2131297054;
            
            // aapt resource value: 0x7f09031f
            public const int howToDontShowAgainCheckbox = 2131297055;
            
            // aapt resource value: 0x7f090320
            public const int howToDrivingIsDimBtn = 2131297056;
            
            // aapt resource value: 0x7f090321
            public const int howToGetStartedBtn = 2131297057;
            
            // aapt resource value: 0x7f090322
            public const int howToMultiselectBtn = 2131297058;
            
            // aapt resource value: 0x7f090323
            public const int howToUpdateBtn = 2131297059;
            
            // aapt resource value: 0x7f090324
            public const int internet_required = 2131297060;
            
            // aapt resource value: 0x7f090325
            public const int joinTruckEditRow = 2131297061;
            
            // aapt resource value: 0x7f090326
            public const int joinTruckErrorMessage = 2131297062;
            
            // aapt resource value: 0x7f090327
            public const int joinTruckInternetRequired = 2131297063;
            
            // aapt resource value: 0x7f090328
            public const int joinTruckViewFlipper = 2131297064;
            
            // aapt resource value: 0x7f090329
            public const int joinTruckViewRow = 2131297065;
            
            // aapt resource value: 0x7f09032a
            public const int jointruckcancel = 2131297066;
            
            // aapt resource value: 0x7f09032b
            public const int jointrucknumberedit = 2131297067;
            
            // aapt resource value: 0x7f09032c
            public const int jointrucknumberview = 2131297068;
            
            // aapt resource value: 0x7f09032d
            public const int jointruckok = 2131297069;
            
            // aapt resource value: 0x7f09032e
            public const int jointruckpassword = 2131297070;
            
            // aapt resource value: 0x7f09032f
            public const int label_defect_description = 2131297071;
            
            // aapt resource value: 0x7f090330
            public const int label_defects_count = 2131297072;
            
            // aapt resource value: 0x7f090331
            public const int layout = 2131297073;
            
            // aapt resource value: 0x7f090332
            public const int layoutCurrentStatusSpacer = 2131297074;
            
            // aapt resource value: 0x7f090333
            public const int layoutMiniRestBars = 2131297075;
            
            // aapt resource value: 0x7f090334
            public const int layout_navigate_posttrip = 2131297076;
            
            // aapt resource value: 0x7f090335
            public const int linearLayoutWaiting = 2131297077;
            
            // aapt resource value: 0x7f090336
            public const int next_button_posttrip = 2131297078;
            
            // aapt resource value: 0x7f090337
            public const int ok_button = 2131297079;
            
            // aapt resource value: 0x7f090338
            public const int place_CodriverLastName = 2131297080;
            
            // aapt resource value: 0x7f090339
            public const int place_DriverLastName = 2131297081;
            
            // aapt resource value: 0x7f09033a
            public const int place_Jurisdiction = 2131297082;
            
            // aapt resource value: 0x7f09033b
            public const int place_ShipDoc = 2131297083;
            
            // aapt resource value: 0x7f09033c
            public const int place_TrailerNumber = 2131297084;
            
            // aapt resource value: 0x7f09033d
            public const int place_TruckNumber = 2131297085;
            
            // aapt resource value: 0x7f09033e
            public const int postTrip_nextInspection = 2131297086;
            
            // aapt resource value: 0x7f09033f
            public const int postTrip_priorInspection = 2131297087;
            
            // aapt resource value: 0x7f090340
            public const int progressBarWaiting = 2131297088;
            
            // aapt resource value: 0x7f090341
            public const int progressBarWork = 2131297089;
            
            // aapt resource value: 0x7f090342
            public const int rbtnJurisdiction = 2131297090;
            
            // aapt resource value: 0x7f090343
            public const int rest1 = 2131297091;
            
            // aapt resource value: 0x7f090344
            public const int rest2 = 2131297092;
            
            // aapt resource value: 0x7f090345
            public const int rest3 = 2131297093;
            
            // aapt resource value: 0x7f090346
            public const int rest4 = 2131297094;
            
            // aapt resource value: 0x7f090347
            public const int rest5 = 2131297095;
            
            // aapt resource value: 0x7f090348
            public const int reviewCertificationInfo = 2131297096;
            
            // aapt resource value: 0x7f090349
            public const int reviewCertifyButton = 2131297097;
            
            // aapt resource value: 0x7f09034a
            public const int reviewDriver = 2131297098;
            
            // aapt resource value: 0x7f09034b
            public const int reviewLogDate = 2131297099;
            
            // aapt resource value: 0x7f09034c
            public const int reviewMilesDriven = 2131297100;
            
            // aapt resource value: 0x7f09034d
            public const int reviewNotCertifiedButton = 2131297101;
            
            // aapt resource value: 0x7f09034e
            public const int reviewTimeZoneOffset = 2131297102;
            
            // aapt resource value: 0x7f09034f
            public const int sd_capturephotobutton = 2131297103;
            
            // aapt resource value: 0x7f090350
            public const int sd_datespinner = 2131297104;
            
            // aapt resource value: 0x7f090351
            public const int sd_deletebutton = 2131297105;
            
            // aapt resource value: 0x7f090352
            public const int sd_doctypespinner = 2131297106;
            
            // aapt resource value: 0x7f090353
            public const int sd_imagepreview = 2131297107;
            
            // aapt resource value: 0x7f090354
            public const int sd_locationedittext = 2131297108;
            
            // aapt resource value: 0x7f090355
            public const int sd_otherdoctypeedittext = 2131297109;
            
            // aapt resource value: 0x7f090356
            public const int sd_savebutton = 2131297110;
            
            // aapt resource value: 0x7f090357
            public const int sd_timecheckbox = 2131297111;
            
            // aapt resource value: 0x7f090358
            public const int sd_timepicker = 2131297112;
            
            // aapt resource value: 0x7f090359
            public const int sd_timezonespinner = 2131297113;
            
            // aapt resource value: 0x7f09035a
            public const int sdl_addbutton = 2131297114;
            
            // aapt resource value: 0x7f09035b
            public const int sdl_datespinner = 2131297115;
            
            // aapt resource value: 0x7f09035c
            public const int sdl_listview = 2131297116;
            
            // aapt resource value: 0x7f09035d
            public const int select_timeline_buttons_list = 2131297117;
            
            // aapt resource value: 0x7f09035e
            public const int sendDataButton = 2131297118;
            
            // aapt resource value: 0x7f09035f
            public const int sendDataToSupportBtn = 2131297119;
            
            // aapt resource value: 0x7f090360
            public const int send_ready_to_sync_layout = 2131297120;
            
            // aapt resource value: 0x7f090361
            public const int setting_timestamp = 2131297121;
            
            // aapt resource value: 0x7f090362
            public const int setting_value = 2131297122;
            
            // aapt resource value: 0x7f090363
            public const int setting_value_label = 2131297123;
            
            // aapt resource value: 0x7f090364
            public const int statusTextView = 2131297124;
            
            // aapt resource value: 0x7f090365
            public const int submitToServerButton = 2131297125;
            
            // aapt resource value: 0x7f090366
            public const int synch_instructions = 2131297126;
            
            // aapt resource value: 0x7f090367
            public const int text_carrier_address_line_1 = 2131297127;
            
            // aapt resource value: 0x7f090368
            public const int text_carrier_address_line_2 = 2131297128;
            
            // aapt resource value: 0x7f090369
            public const int text_carrier_address_line_3 = 2131297129;
            
            // aapt resource value: 0x7f09036a
            public const int text_carrier_name = 2131297130;
            
            // aapt resource value: 0x7f09036b
            public const int text_carrier_public_number = 2131297131;
            
            // aapt resource value: 0x7f09036c
            public const int text_driver = 2131297132;
            
            // aapt resource value: 0x7f09036d
            public const int text_home_terminal_address_line_1 = 2131297133;
            
            // aapt resource value: 0x7f09036e
            public const int text_home_terminal_address_line_2 = 2131297134;
            
            // aapt resource value: 0x7f09036f
            public const int text_home_terminal_address_line_3 = 2131297135;
            
            // aapt resource value: 0x7f090370
            public const int text_home_terminal_timezone = 2131297136;
            
            // aapt resource value: 0x7f090371
            public const int timelineImg = 2131297137;
            
            // aapt resource value: 0x7f090372
            public const int timelineText = 2131297138;
            
            // aapt resource value: 0x7f090373
            public const int transmission_error = 2131297139;
            
            // aapt resource value: 0x7f090374
            public const int truckIsNotAvailableButton = 2131297140;
            
            // aapt resource value: 0x7f090375
            public const int tvReason = 2131297141;
            
            // aapt resource value: 0x7f090376
            public const int txtCoDriverEmployeeNumber = 2131297142;
            
            // aapt resource value: 0x7f090377
            public const int txtCoDriverEmployeeNumberLabel = 2131297143;
            
            // aapt resource value: 0x7f090378
            public const int txtCoDriverFirstName = 2131297144;
            
            // aapt resource value: 0x7f090379
            public const int txtCoDriverFirstNameLabel = 2131297145;
            
            // aapt resource value: 0x7f09037a
            public const int txtCoDriverLastName = 2131297146;
            
            // aapt resource value: 0x7f09037b
            public const int txtCoDriverLastNameLabel = 2131297147;
            
            // aapt resource value: 0x7f09037c
            public const int txtDebugLog = 2131297148;
            
            // aapt resource value: 0x7f09037d
            public const int txtDefectDescriptionRepair = 2131297149;
            
            // aapt resource value: 0x7f09037e
            public const int txtEventDescription = 2131297150;
            
            // aapt resource value: 0x7f09037f
            public const int txtJurisdictionTimestamp = 2131297151;
            
            // aapt resource value: 0x7f090380
            public const int txtWorkOrBreakHeader = 2131297152;
            
            // aapt resource value: 0x7f090381
            public const int txtWorkOrBreakSubheading = 2131297153;
            
            // aapt resource value: 0x7f090382
            public const int txttimelineCoDriverTimestamp = 2131297154;
            
            // aapt resource value: 0x7f090383
            public const int video_viewer = 2131297155;
            
            // aapt resource value: 0x7f090384
            public const int viewFlipper = 2131297156;
            
            static Id() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id() {
            }
        }
        
        public class Integer {
            
            // aapt resource value: 0x7f080000
            public const int abc_max_action_buttons = 2131230720;
            
            static Integer() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Integer() {
            }
        }
        
        public class Layout {
            
            // aapt resource value: 0x7f030000
            public const int abc_action_bar_decor = 2130903040;
            
            // aapt resource value: 0x7f030001
            public const int abc_action_bar_decor_include = 2130903041;
            
            // aapt resource value: 0x7f030002
            public const int abc_action_bar_decor_overlay = 2130903042;
            
            // aapt resource value: 0x7f030003
            public const int abc_action_bar_home = 2130903043;
            
            // aapt resource value: 0x7f030004
            public const int abc_action_bar_tab = 2130903044;
            
            // aapt resource value: 0x7f030005
            public const int abc_action_bar_tabbar = 2130903045;
            
            // aapt resource value: 0x7f030006
            public const int abc_action_bar_title_item = 2130903046;
            
            // aapt resource value: 0x7f030007
            public const int abc_action_bar_view_list_nav_layout = 2130903047;
            
            // aapt resource value: 0x7f030008
            public const int abc_action_menu_item_layout = 2130903048;
            
            // aapt resource value: 0x7f030009
            public const int abc_action_menu_layout = 2130903049;
            
            // aapt resource value: 0x7f03000a
            public const int abc_action_mode_bar = 2130903050;
            
            // aapt resource value: 0x7f03000b
            public const int abc_action_mode_close_item = 2130903051;
            
            // aapt resource value: 0x7f03000c
            public const int abc_activity_chooser_view = 2130903052;
            
            // aapt resource value: 0x7f03000d
            public const int abc_activity_chooser_view_include = 2130903053;
            
            // aapt resource value: 0x7f03000e
            public const int abc_activity_chooser_view_list_item = 2130903054;
            
            // aapt resource value: 0x7f03000f
            public const int abc_expanded_menu_layout = 2130903055;
            
            // aapt resource value: 0x7f030010
            public const int abc_list_menu_item_checkbox = 2130903056;
            
            // aapt resource value: 0x7f030011
            public const int abc_list_menu_item_icon = 2130903057;
            
            // aapt resource value: 0x7f030012
            public const int abc_list_menu_item_layout = 2130903058;
            
            // aapt resource value: 0x7f030013
            public const int abc_list_menu_item_radio = 2130903059;
            
            // aapt resource value: 0x7f030014
            public const int abc_popup_menu_item_layout = 2130903060;
            
            // aapt resource value: 0x7f030015
            public const int abc_search_dropdown_item_icons_2line = 2130903061;
            
            // aapt resource value: 0x7f030016
            public const int abc_search_view = 2130903062;
            
            // aapt resource value: 0x7f030017
            public const int abc_simple_decor = 2130903063;
            
            // aapt resource value: 0x7f030018
            public const int actionlayout_scrollable_settings = 2130903064;
            
            // aapt resource value: 0x7f030019
            public const int actionlayout_settings = 2130903065;
            
            // aapt resource value: 0x7f03001a
            public const int activity_cropimage = 2130903066;
            
            // aapt resource value: 0x7f03001b
            public const int cropimage = 2130903067;
            
            // aapt resource value: 0x7f03001c
            public const int fragment_activate = 2130903068;
            
            // aapt resource value: 0x7f03001d
            public const int fragment_chat = 2130903069;
            
            // aapt resource value: 0x7f03001e
            public const int fragment_currentstatus = 2130903070;
            
            // aapt resource value: 0x7f03001f
            public const int fragment_dayreview = 2130903071;
            
            // aapt resource value: 0x7f030020
            public const int fragment_enforcement = 2130903072;
            
            // aapt resource value: 0x7f030021
            public const int fragment_jointruck = 2130903073;
            
            // aapt resource value: 0x7f030022
            public const int fragment_navigationdrawer = 2130903074;
            
            // aapt resource value: 0x7f030023
            public const int fragment_posttrip = 2130903075;
            
            // aapt resource value: 0x7f030024
            public const int fragment_pretrip = 2130903076;
            
            // aapt resource value: 0x7f030025
            public const int fragment_rodsoutput = 2130903077;
            
            // aapt resource value: 0x7f030026
            public const int fragment_send = 2130903078;
            
            // aapt resource value: 0x7f030027
            public const int fragment_signin = 2130903079;
            
            // aapt resource value: 0x7f030028
            public const int fragment_supportingdoc = 2130903080;
            
            // aapt resource value: 0x7f030029
            public const int fragment_supportingdoclist = 2130903081;
            
            // aapt resource value: 0x7f03002a
            public const int fragment_timeline = 2130903082;
            
            // aapt resource value: 0x7f03002b
            public const int fragment_timelinehowto = 2130903083;
            
            // aapt resource value: 0x7f03002c
            public const int fragment_wifi = 2130903084;
            
            // aapt resource value: 0x7f03002d
            public const int item_menu = 2130903085;
            
            // aapt resource value: 0x7f03002e
            public const int list_header = 2130903086;
            
            // aapt resource value: 0x7f03002f
            public const int list_item = 2130903087;
            
            // aapt resource value: 0x7f030030
            public const int list_itemfmcsaevent = 2130903088;
            
            // aapt resource value: 0x7f030031
            public const int list_itemwithdetailrow = 2130903089;
            
            // aapt resource value: 0x7f030032
            public const int list_itemwithdetails = 2130903090;
            
            // aapt resource value: 0x7f030033
            public const int Main = 2130903091;
            
            // aapt resource value: 0x7f030034
            public const int page_home = 2130903092;
            
            // aapt resource value: 0x7f030035
            public const int page_home_view = 2130903093;
            
            // aapt resource value: 0x7f030036
            public const int panel_actionbar_setting = 2130903094;
            
            // aapt resource value: 0x7f030037
            public const int panel_activate_download = 2130903095;
            
            // aapt resource value: 0x7f030038
            public const int panel_activate_install = 2130903096;
            
            // aapt resource value: 0x7f030039
            public const int popup_communicate = 2130903097;
            
            // aapt resource value: 0x7f03003a
            public const int popup_corruptflux = 2130903098;
            
            // aapt resource value: 0x7f03003b
            public const int popup_currentstatushowto = 2130903099;
            
            // aapt resource value: 0x7f03003c
            public const int popup_debug = 2130903100;
            
            // aapt resource value: 0x7f03003d
            public const int popup_defectadd = 2130903101;
            
            // aapt resource value: 0x7f03003e
            public const int popup_defectrepair = 2130903102;
            
            // aapt resource value: 0x7f03003f
            public const int popup_driverinfo = 2130903103;
            
            // aapt resource value: 0x7f030040
            public const int popup_driverslicense = 2130903104;
            
            // aapt resource value: 0x7f030041
            public const int popup_editnotallowed = 2130903105;
            
            // aapt resource value: 0x7f030042
            public const int popup_editreason = 2130903106;
            
            // aapt resource value: 0x7f030043
            public const int popup_immediatesetting = 2130903107;
            
            // aapt resource value: 0x7f030044
            public const int popup_jointruck = 2130903108;
            
            // aapt resource value: 0x7f030045
            public const int popup_login = 2130903109;
            
            // aapt resource value: 0x7f030046
            public const int popup_selectjurisdiction = 2130903110;
            
            // aapt resource value: 0x7f030047
            public const int popup_selectjurisdiction_save = 2130903111;
            
            // aapt resource value: 0x7f030048
            public const int popup_timelinecodriver = 2130903112;
            
            // aapt resource value: 0x7f030049
            public const int popup_timelineeditreason = 2130903113;
            
            // aapt resource value: 0x7f03004a
            public const int popup_timelineselectbuttons = 2130903114;
            
            // aapt resource value: 0x7f03004b
            public const int popup_timelinesettings = 2130903115;
            
            // aapt resource value: 0x7f03004c
            public const int popup_videoplayer = 2130903116;
            
            // aapt resource value: 0x7f03004d
            public const int popup_wifiauthentication = 2130903117;
            
            // aapt resource value: 0x7f03004e
            public const int support_simple_spinner_dropdown_item = 2130903118;
            
            // aapt resource value: 0x7f03004f
            public const int CaptureDriversLicenseDialog = 2130903119;
            
            // aapt resource value: 0x7f030050
            public const int ChatFragment = 2130903120;
            
            // aapt resource value: 0x7f030051
            public const int CommunicateDialog = 2130903121;
            
            // aapt resource value: 0x7f030052
            public const int CorruptFluxDialog = 2130903122;
            
            // aapt resource value: 0x7f030053
            public const int DayReviewForm = 2130903123;
            
            // aapt resource value: 0x7f030054
            public const int DriverInfoDialogLayout = 2130903124;
            
            // aapt resource value: 0x7f030055
            public const int EditNotAllowedDialogLayout = 2130903125;
            
            // aapt resource value: 0x7f030056
            public const int EditReasonDialogLayout = 2130903126;
            
            // aapt resource value: 0x7f030057
            public const int Enforcement = 2130903127;
            
            // aapt resource value: 0x7f030058
            public const int Fragment_ActivateFragment = 2130903128;
            
            // aapt resource value: 0x7f030059
            public const int HomeScreen = 2130903129;
            
            // aapt resource value: 0x7f03005a
            public const int ImmediateSettingDialogLayout = 2130903130;
            
            // aapt resource value: 0x7f03005b
            public const int JoinTruckFragment = 2130903131;
            
            // aapt resource value: 0x7f03005c
            public const int NavigationDrawerFragment = 2130903132;
            
            // aapt resource value: 0x7f03005d
            public const int SignInView = 2130903133;
            
            // aapt resource value: 0x7f03005e
            public const int SimpleSpinnerItem = 2130903134;
            
            // aapt resource value: 0x7f03005f
            public const int SpinnerDutyRules = 2130903135;
            
            // aapt resource value: 0x7f030060
            public const int SpinnerItem = 2130903136;
            
            // aapt resource value: 0x7f030061
            public const int TimelineLayout = 2130903137;
            
            // aapt resource value: 0x7f030062
            public const int context_current_status = 2130903138;
            
            // aapt resource value: 0x7f030063
            public const int how_to_current_status = 2130903139;
            
            // aapt resource value: 0x7f030064
            public const int how_to_timeline = 2130903140;
            
            // aapt resource value: 0x7f030065
            public const int jointrucklayout = 2130903141;
            
            // aapt resource value: 0x7f030066
            public const int popup_codriver = 2130903142;
            
            // aapt resource value: 0x7f030067
            public const int popup_jurisdiction = 2130903143;
            
            // aapt resource value: 0x7f030068
            public const int rods_output = 2130903144;
            
            // aapt resource value: 0x7f030069
            public const int select_timeline_buttons_popup = 2130903145;
            
            // aapt resource value: 0x7f03006a
            public const int simple_spinner_item = 2130903146;
            
            // aapt resource value: 0x7f03006b
            public const int supportingdocs = 2130903147;
            
            // aapt resource value: 0x7f03006c
            public const int supportingdocslist = 2130903148;
            
            // aapt resource value: 0x7f03006d
            public const int vehicle_defect_list_item_view = 2130903149;
            
            // aapt resource value: 0x7f03006e
            public const int video_viewer = 2130903150;
            
            static Layout() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
        }
        
        public class Menu {
            
            // aapt resource value: 0x7f0c0000
            public const int menu_currentstatus = 2131492864;
            
            // aapt resource value: 0x7f0c0001
            public const int menu_signin = 2131492865;
            
            // aapt resource value: 0x7f0c0002
            public const int refresh = 2131492866;
            
            // aapt resource value: 0x7f0c0003
            public const int home_settings_menu = 2131492867;
            
            static Menu() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Menu() {
            }
        }
        
        public class String {
            
            // aapt resource value: 0x7f0a000f
            public const int ApplicationName = 2131361807;
            
            // aapt resource value: 0x7f0a000e
            public const int Hello = 2131361806;
            
            // aapt resource value: 0x7f0a0001
            public const int abc_action_bar_home_description = 2131361793;
            
            // aapt resource value: 0x7f0a0002
            public const int abc_action_bar_up_description = 2131361794;
            
            // aapt resource value: 0x7f0a0003
            public const int abc_action_menu_overflow_description = 2131361795;
            
            // aapt resource value: 0x7f0a0000
            public const int abc_action_mode_done = 2131361792;
            
            // aapt resource value: 0x7f0a000a
            public const int abc_activity_chooser_view_see_all = 2131361802;
            
            // aapt resource value: 0x7f0a0009
            public const int abc_activitychooserview_choose_application = 2131361801;
            
            // aapt resource value: 0x7f0a0006
            public const int abc_searchview_description_clear = 2131361798;
            
            // aapt resource value: 0x7f0a0005
            public const int abc_searchview_description_query = 2131361797;
            
            // aapt resource value: 0x7f0a0004
            public const int abc_searchview_description_search = 2131361796;
            
            // aapt resource value: 0x7f0a0007
            public const int abc_searchview_description_submit = 2131361799;
            
            // aapt resource value: 0x7f0a0008
            public const int abc_searchview_description_voice = 2131361800;
            
            // aapt resource value: 0x7f0a000c
            public const int abc_shareactionprovider_share_with = 2131361804;
            
            // aapt resource value: 0x7f0a000b
            public const int abc_shareactionprovider_share_with_application = 2131361803;
            
            // aapt resource value: 0x7f0a0019
            public const int action_chat = 2131361817;
            
            // aapt resource value: 0x7f0a0018
            public const int action_help = 2131361816;
            
            // aapt resource value: 0x7f0a0017
            public const int action_submit = 2131361815;
            
            // aapt resource value: 0x7f0a0016
            public const int action_synchwitheld = 2131361814;
            
            // aapt resource value: 0x7f0a0012
            public const int app_name = 2131361810;
            
            // aapt resource value: 0x7f0a0014
            public const int drawer_close = 2131361812;
            
            // aapt resource value: 0x7f0a0013
            public const int drawer_open = 2131361811;
            
            // aapt resource value: 0x7f0a0010
            public const int empty = 2131361808;
            
            // aapt resource value: 0x7f0a0011
            public const int hello = 2131361809;
            
            // aapt resource value: 0x7f0a000d
            public const int library_name = 2131361805;
            
            // aapt resource value: 0x7f0a0015
            public const int menu_refresh = 2131361813;
            
            // aapt resource value: 0x7f0a001a
            public const int CloseDrawer = 2131361818;
            
            // aapt resource value: 0x7f0a001b
            public const int OpenDrawer = 2131361819;
            
            static String() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private String() {
            }
        }
        
        public class Style {
            
            // aapt resource value: 0x7f0b008b
            public const int EclipseExtraLargeText = 2131427467;
            
            // aapt resource value: 0x7f0b008c
            public const int EclipseExtraSmallText = 2131427468;
            
            // aapt resource value: 0x7f0b0063
            public const int TextAppearance_AppCompat_Base_CompactMenu_Dialog = 2131427427;
            
            // aapt resource value: 0x7f0b006d
            public const int TextAppearance_AppCompat_Base_SearchResult = 2131427437;
            
            // aapt resource value: 0x7f0b006f
            public const int TextAppearance_AppCompat_Base_SearchResult_Subtitle = 2131427439;
            
            // aapt resource value: 0x7f0b006e
            public const int TextAppearance_AppCompat_Base_SearchResult_Title = 2131427438;
            
            // aapt resource value: 0x7f0b0069
            public const int TextAppearance_AppCompat_Base_Widget_PopupMenu_Large = 2131427433;
            
            // aapt resource value: 0x7f0b006a
            public const int TextAppearance_AppCompat_Base_Widget_PopupMenu_Small = 2131427434;
            
            // aapt resource value: 0x7f0b0070
            public const int TextAppearance_AppCompat_Light_Base_SearchResult = 2131427440;
            
            // aapt resource value: 0x7f0b0072
            public const int TextAppearance_AppCompat_Light_Base_SearchResult_Subtitle = 2131427442;
            
            // aapt resource value: 0x7f0b0071
            public const int TextAppearance_AppCompat_Light_Base_SearchResult_Title = 2131427441;
            
            // aapt resource value: 0x7f0b006b
            public const int TextAppearance_AppCompat_Light_Base_Widget_PopupMenu_Large = 2131427435;
            
            // aapt resource value: 0x7f0b006c
            public const int TextAppearance_AppCompat_Light_Base_Widget_PopupMenu_Small = 2131427436;
            
            // aapt resource value: 0x7f0b0035
            public const int TextAppearance_AppCompat_Light_SearchResult_Subtitle = 2131427381;
            
            // aapt resource value: 0x7f0b0034
            public const int TextAppearance_AppCompat_Light_SearchResult_Title = 2131427380;
            
            // aapt resource value: 0x7f0b0030
            public const int TextAppearance_AppCompat_Light_Widget_PopupMenu_Large = 2131427376;
            
            // aapt resource value: 0x7f0b0031
            public const int TextAppearance_AppCompat_Light_Widget_PopupMenu_Small = 2131427377;
            
            // aapt resource value: 0x7f0b0033
            public const int TextAppearance_AppCompat_SearchResult_Subtitle = 2131427379;
            
            // aapt resource value: 0x7f0b0032
            public const int TextAppearance_AppCompat_SearchResult_Title = 2131427378;
            
            // aapt resource value: 0x7f0b001a
            public const int TextAppearance_AppCompat_Widget_ActionBar_Menu = 2131427354;
            
            // aapt resource value: 0x7f0b0006
            public const int TextAppearance_AppCompat_Widget_ActionBar_Subtitle = 2131427334;
            
            // aapt resource value: 0x7f0b0008
            public const int TextAppearance_AppCompat_Widget_ActionBar_Subtitle_Inverse = 2131427336;
            
            // aapt resource value: 0x7f0b0005
            public const int TextAppearance_AppCompat_Widget_ActionBar_Title = 2131427333;
            
            // aapt resource value: 0x7f0b0007
            public const int TextAppearance_AppCompat_Widget_ActionBar_Title_Inverse = 2131427335;
            
            // aapt resource value: 0x7f0b001e
            public const int TextAppearance_AppCompat_Widget_ActionMode_Subtitle = 2131427358;
            
            // aapt resource value: 0x7f0b0020
            public const int TextAppearance_AppCompat_Widget_ActionMode_Subtitle_Inverse = 2131427360;
            
            // aapt resource value: 0x7f0b001d
            public const int TextAppearance_AppCompat_Widget_ActionMode_Title = 2131427357;
            
            // aapt resource value: 0x7f0b001f
            public const int TextAppearance_AppCompat_Widget_ActionMode_Title_Inverse = 2131427359;
            
            // aapt resource value: 0x7f0b0054
            public const int TextAppearance_AppCompat_Widget_Base_ActionBar_Menu = 2131427412;
            
            // aapt resource value: 0x7f0b0056
            public const int TextAppearance_AppCompat_Widget_Base_ActionBar_Subtitle = 2131427414;
            
            // aapt resource value: 0x7f0b0058
            public const int TextAppearance_AppCompat_Widget_Base_ActionBar_Subtitle_Inverse = 2131427416;
            
            // aapt resource value: 0x7f0b0055
            public const int TextAppearance_AppCompat_Widget_Base_ActionBar_Title = 2131427413;
            
            // aapt resource value: 0x7f0b0057
            public const int TextAppearance_AppCompat_Widget_Base_ActionBar_Title_Inverse = 2131427415;
            
            // aapt resource value: 0x7f0b0051
            public const int TextAppearance_AppCompat_Widget_Base_ActionMode_Subtitle = 2131427409;
            
            // aapt resource value: 0x7f0b0053
            public const int TextAppearance_AppCompat_Widget_Base_ActionMode_Subtitle_Inverse = 2131427411;
            
            // aapt resource value: 0x7f0b0050
            public const int TextAppearance_AppCompat_Widget_Base_ActionMode_Title = 2131427408;
            
            // aapt resource value: 0x7f0b0052
            public const int TextAppearance_AppCompat_Widget_Base_ActionMode_Title_Inverse = 2131427410;
            
            // aapt resource value: 0x7f0b0061
            public const int TextAppearance_AppCompat_Widget_Base_DropDownItem = 2131427425;
            
            // aapt resource value: 0x7f0b0021
            public const int TextAppearance_AppCompat_Widget_DropDownItem = 2131427361;
            
            // aapt resource value: 0x7f0b002e
            public const int TextAppearance_AppCompat_Widget_PopupMenu_Large = 2131427374;
            
            // aapt resource value: 0x7f0b002f
            public const int TextAppearance_AppCompat_Widget_PopupMenu_Small = 2131427375;
            
            // aapt resource value: 0x7f0b0062
            public const int TextAppearance_Widget_AppCompat_Base_ExpandedMenu_Item = 2131427426;
            
            // aapt resource value: 0x7f0b0028
            public const int TextAppearance_Widget_AppCompat_ExpandedMenu_Item = 2131427368;
            
            // aapt resource value: 0x7f0b0077
            public const int Theme_AppCompat = 2131427447;
            
            // aapt resource value: 0x7f0b0083
            public const int Theme_AppCompat_Base_CompactMenu = 2131427459;
            
            // aapt resource value: 0x7f0b0084
            public const int Theme_AppCompat_Base_CompactMenu_Dialog = 2131427460;
            
            // aapt resource value: 0x7f0b007c
            public const int Theme_AppCompat_CompactMenu = 2131427452;
            
            // aapt resource value: 0x7f0b007d
            public const int Theme_AppCompat_CompactMenu_Dialog = 2131427453;
            
            // aapt resource value: 0x7f0b007a
            public const int Theme_AppCompat_DialogWhenLarge = 2131427450;
            
            // aapt resource value: 0x7f0b0078
            public const int Theme_AppCompat_Light = 2131427448;
            
            // aapt resource value: 0x7f0b0079
            public const int Theme_AppCompat_Light_DarkActionBar = 2131427449;
            
            // aapt resource value: 0x7f0b007b
            public const int Theme_AppCompat_Light_DialogWhenLarge = 2131427451;
            
            // aapt resource value: 0x7f0b007e
            public const int Theme_Base = 2131427454;
            
            // aapt resource value: 0x7f0b0080
            public const int Theme_Base_AppCompat = 2131427456;
            
            // aapt resource value: 0x7f0b0087
            public const int Theme_Base_AppCompat_Dialog_FixedSize = 2131427463;
            
            // aapt resource value: 0x7f0b0088
            public const int Theme_Base_AppCompat_Dialog_Light_FixedSize = 2131427464;
            
            // aapt resource value: 0x7f0b0085
            public const int Theme_Base_AppCompat_DialogWhenLarge = 2131427461;
            
            // aapt resource value: 0x7f0b0089
            public const int Theme_Base_AppCompat_DialogWhenLarge_Base = 2131427465;
            
            // aapt resource value: 0x7f0b0081
            public const int Theme_Base_AppCompat_Light = 2131427457;
            
            // aapt resource value: 0x7f0b0082
            public const int Theme_Base_AppCompat_Light_DarkActionBar = 2131427458;
            
            // aapt resource value: 0x7f0b0086
            public const int Theme_Base_AppCompat_Light_DialogWhenLarge = 2131427462;
            
            // aapt resource value: 0x7f0b008a
            public const int Theme_Base_AppCompat_Light_DialogWhenLarge_Base = 2131427466;
            
            // aapt resource value: 0x7f0b007f
            public const int Theme_Base_Light = 2131427455;
            
            // aapt resource value: 0x7f0b0000
            public const int Widget_AppCompat_ActionBar = 2131427328;
            
            // aapt resource value: 0x7f0b0002
            public const int Widget_AppCompat_ActionBar_Solid = 2131427330;
            
            // aapt resource value: 0x7f0b0011
            public const int Widget_AppCompat_ActionBar_TabBar = 2131427345;
            
            // aapt resource value: 0x7f0b0017
            public const int Widget_AppCompat_ActionBar_TabText = 2131427351;
            
            // aapt resource value: 0x7f0b0014
            public const int Widget_AppCompat_ActionBar_TabView = 2131427348;
            
            // aapt resource value: 0x7f0b000b
            public const int Widget_AppCompat_ActionButton = 2131427339;
            
            // aapt resource value: 0x7f0b000d
            public const int Widget_AppCompat_ActionButton_CloseMode = 2131427341;
            
            // aapt resource value: 0x7f0b000f
            public const int Widget_AppCompat_ActionButton_Overflow = 2131427343;
            
            // aapt resource value: 0x7f0b001b
            public const int Widget_AppCompat_ActionMode = 2131427355;
            
            // aapt resource value: 0x7f0b0038
            public const int Widget_AppCompat_ActivityChooserView = 2131427384;
            
            // aapt resource value: 0x7f0b0036
            public const int Widget_AppCompat_AutoCompleteTextView = 2131427382;
            
            // aapt resource value: 0x7f0b003a
            public const int Widget_AppCompat_Base_ActionBar = 2131427386;
            
            // aapt resource value: 0x7f0b003c
            public const int Widget_AppCompat_Base_ActionBar_Solid = 2131427388;
            
            // aapt resource value: 0x7f0b0045
            public const int Widget_AppCompat_Base_ActionBar_TabBar = 2131427397;
            
            // aapt resource value: 0x7f0b004b
            public const int Widget_AppCompat_Base_ActionBar_TabText = 2131427403;
            
            // aapt resource value: 0x7f0b0048
            public const int Widget_AppCompat_Base_ActionBar_TabView = 2131427400;
            
            // aapt resource value: 0x7f0b003f
            public const int Widget_AppCompat_Base_ActionButton = 2131427391;
            
            // aapt resource value: 0x7f0b0041
            public const int Widget_AppCompat_Base_ActionButton_CloseMode = 2131427393;
            
            // aapt resource value: 0x7f0b0043
            public const int Widget_AppCompat_Base_ActionButton_Overflow = 2131427395;
            
            // aapt resource value: 0x7f0b004e
            public const int Widget_AppCompat_Base_ActionMode = 2131427406;
            
            // aapt resource value: 0x7f0b0075
            public const int Widget_AppCompat_Base_ActivityChooserView = 2131427445;
            
            // aapt resource value: 0x7f0b0073
            public const int Widget_AppCompat_Base_AutoCompleteTextView = 2131427443;
            
            // aapt resource value: 0x7f0b005d
            public const int Widget_AppCompat_Base_DropDownItem_Spinner = 2131427421;
            
            // aapt resource value: 0x7f0b0065
            public const int Widget_AppCompat_Base_ListPopupWindow = 2131427429;
            
            // aapt resource value: 0x7f0b005f
            public const int Widget_AppCompat_Base_ListView_DropDown = 2131427423;
            
            // aapt resource value: 0x7f0b0064
            public const int Widget_AppCompat_Base_ListView_Menu = 2131427428;
            
            // aapt resource value: 0x7f0b0067
            public const int Widget_AppCompat_Base_PopupMenu = 2131427431;
            
            // aapt resource value: 0x7f0b005a
            public const int Widget_AppCompat_Base_ProgressBar = 2131427418;
            
            // aapt resource value: 0x7f0b0059
            public const int Widget_AppCompat_Base_ProgressBar_Horizontal = 2131427417;
            
            // aapt resource value: 0x7f0b005b
            public const int Widget_AppCompat_Base_Spinner = 2131427419;
            
            // aapt resource value: 0x7f0b0024
            public const int Widget_AppCompat_DropDownItem_Spinner = 2131427364;
            
            // aapt resource value: 0x7f0b0001
            public const int Widget_AppCompat_Light_ActionBar = 2131427329;
            
            // aapt resource value: 0x7f0b0003
            public const int Widget_AppCompat_Light_ActionBar_Solid = 2131427331;
            
            // aapt resource value: 0x7f0b0004
            public const int Widget_AppCompat_Light_ActionBar_Solid_Inverse = 2131427332;
            
            // aapt resource value: 0x7f0b0012
            public const int Widget_AppCompat_Light_ActionBar_TabBar = 2131427346;
            
            // aapt resource value: 0x7f0b0013
            public const int Widget_AppCompat_Light_ActionBar_TabBar_Inverse = 2131427347;
            
            // aapt resource value: 0x7f0b0018
            public const int Widget_AppCompat_Light_ActionBar_TabText = 2131427352;
            
            // aapt resource value: 0x7f0b0019
            public const int Widget_AppCompat_Light_ActionBar_TabText_Inverse = 2131427353;
            
            // aapt resource value: 0x7f0b0015
            public const int Widget_AppCompat_Light_ActionBar_TabView = 2131427349;
            
            // aapt resource value: 0x7f0b0016
            public const int Widget_AppCompat_Light_ActionBar_TabView_Inverse = 2131427350;
            
            // aapt resource value: 0x7f0b000c
            public const int Widget_AppCompat_Light_ActionButton = 2131427340;
            
            // aapt resource value: 0x7f0b000e
            public const int Widget_AppCompat_Light_ActionButton_CloseMode = 2131427342;
            
            // aapt resource value: 0x7f0b0010
            public const int Widget_AppCompat_Light_ActionButton_Overflow = 2131427344;
            
            // aapt resource value: 0x7f0b001c
            public const int Widget_AppCompat_Light_ActionMode_Inverse = 2131427356;
            
            // aapt resource value: 0x7f0b0039
            public const int Widget_AppCompat_Light_ActivityChooserView = 2131427385;
            
            // aapt resource value: 0x7f0b0037
            public const int Widget_AppCompat_Light_AutoCompleteTextView = 2131427383;
            
            // aapt resource value: 0x7f0b003b
            public const int Widget_AppCompat_Light_Base_ActionBar = 2131427387;
            
            // aapt resource value: 0x7f0b003d
            public const int Widget_AppCompat_Light_Base_ActionBar_Solid = 2131427389;
            
            // aapt resource value: 0x7f0b003e
            public const int Widget_AppCompat_Light_Base_ActionBar_Solid_Inverse = 2131427390;
            
            // aapt resource value: 0x7f0b0046
            public const int Widget_AppCompat_Light_Base_ActionBar_TabBar = 2131427398;
            
            // aapt resource value: 0x7f0b0047
            public const int Widget_AppCompat_Light_Base_ActionBar_TabBar_Inverse = 2131427399;
            
            // aapt resource value: 0x7f0b004c
            public const int Widget_AppCompat_Light_Base_ActionBar_TabText = 2131427404;
            
            // aapt resource value: 0x7f0b004d
            public const int Widget_AppCompat_Light_Base_ActionBar_TabText_Inverse = 2131427405;
            
            // aapt resource value: 0x7f0b0049
            public const int Widget_AppCompat_Light_Base_ActionBar_TabView = 2131427401;
            
            // aapt resource value: 0x7f0b004a
            public const int Widget_AppCompat_Light_Base_ActionBar_TabView_Inverse = 2131427402;
            
            // aapt resource value: 0x7f0b0040
            public const int Widget_AppCompat_Light_Base_ActionButton = 2131427392;
            
            // aapt resource value: 0x7f0b0042
            public const int Widget_AppCompat_Light_Base_ActionButton_CloseMode = 2131427394;
            
            // aapt resource value: 0x7f0b0044
            public const int Widget_AppCompat_Light_Base_ActionButton_Overflow = 2131427396;
            
            // aapt resource value: 0x7f0b004f
            public const int Widget_AppCompat_Light_Base_ActionMode_Inverse = 2131427407;
            
            // aapt resource value: 0x7f0b0076
            public const int Widget_AppCompat_Light_Base_ActivityChooserView = 2131427446;
            
            // aapt resource value: 0x7f0b0074
            public const int Widget_AppCompat_Light_Base_AutoCompleteTextView = 2131427444;
            
            // aapt resource value: 0x7f0b005e
            public const int Widget_AppCompat_Light_Base_DropDownItem_Spinner = 2131427422;
            
            // aapt resource value: 0x7f0b0066
            public const int Widget_AppCompat_Light_Base_ListPopupWindow = 2131427430;
            
            // aapt resource value: 0x7f0b0060
            public const int Widget_AppCompat_Light_Base_ListView_DropDown = 2131427424;
            
            // aapt resource value: 0x7f0b0068
            public const int Widget_AppCompat_Light_Base_PopupMenu = 2131427432;
            
            // aapt resource value: 0x7f0b005c
            public const int Widget_AppCompat_Light_Base_Spinner = 2131427420;
            
            // aapt resource value: 0x7f0b0025
            public const int Widget_AppCompat_Light_DropDownItem_Spinner = 2131427365;
            
            // aapt resource value: 0x7f0b002a
            public const int Widget_AppCompat_Light_ListPopupWindow = 2131427370;
            
            // aapt resource value: 0x7f0b0027
            public const int Widget_AppCompat_Light_ListView_DropDown = 2131427367;
            
            // aapt resource value: 0x7f0b002c
            public const int Widget_AppCompat_Light_PopupMenu = 2131427372;
            
            // aapt resource value: 0x7f0b0023
            public const int Widget_AppCompat_Light_Spinner_DropDown_ActionBar = 2131427363;
            
            // aapt resource value: 0x7f0b0029
            public const int Widget_AppCompat_ListPopupWindow = 2131427369;
            
            // aapt resource value: 0x7f0b0026
            public const int Widget_AppCompat_ListView_DropDown = 2131427366;
            
            // aapt resource value: 0x7f0b002d
            public const int Widget_AppCompat_ListView_Menu = 2131427373;
            
            // aapt resource value: 0x7f0b002b
            public const int Widget_AppCompat_PopupMenu = 2131427371;
            
            // aapt resource value: 0x7f0b000a
            public const int Widget_AppCompat_ProgressBar = 2131427338;
            
            // aapt resource value: 0x7f0b0009
            public const int Widget_AppCompat_ProgressBar_Horizontal = 2131427337;
            
            // aapt resource value: 0x7f0b0022
            public const int Widget_AppCompat_Spinner_DropDown_ActionBar = 2131427362;
            
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }
        
        public class Styleable {
            
            // aapt resource value: { 0x7F010031,0x7F010032,0x7F010033,0x7F010034,0x7F010035,0x7F010036,0x7F010037,0x7F010038,0x7F010039,0x7F01003A,0x7F01003B,0x7F01003C,0x7F01003D,0x7F01003E,0x7F01003F,0x7F010040,0x7F010041,0x7F010042,0x7F010043 }
            public static int[] ActionBar;
            
            // aapt resource value: 10
            public const int ActionBar_background = 10;
            
            // aapt resource value: 12
            public const int ActionBar_backgroundSplit = 12;
            
            // aapt resource value: 11
            public const int ActionBar_backgroundStacked = 11;
            
            // aapt resource value: 13
            public const int ActionBar_customNavigationLayout = 13;
            
            // aapt resource value: 3
            public const int ActionBar_displayOptions = 3;
            
            // aapt resource value: 9
            public const int ActionBar_divider = 9;
            
            // aapt resource value: 1
            public const int ActionBar_height = 1;
            
            // aapt resource value: 14
            public const int ActionBar_homeLayout = 14;
            
            // aapt resource value: 7
            public const int ActionBar_icon = 7;
            
            // aapt resource value: 16
            public const int ActionBar_indeterminateProgressStyle = 16;
            
            // aapt resource value: 18
            public const int ActionBar_itemPadding = 18;
            
            // aapt resource value: 8
            public const int ActionBar_logo = 8;
            
            // aapt resource value: 2
            public const int ActionBar_navigationMode = 2;
            
            // aapt resource value: 17
            public const int ActionBar_progressBarPadding = 17;
            
            // aapt resource value: 15
            public const int ActionBar_progressBarStyle = 15;
            
            // aapt resource value: 4
            public const int ActionBar_subtitle = 4;
            
            // aapt resource value: 6
            public const int ActionBar_subtitleTextStyle = 6;
            
            // aapt resource value: 0
            public const int ActionBar_title = 0;
            
            // aapt resource value: 5
            public const int ActionBar_titleTextStyle = 5;
            
            // aapt resource value: { 0x010100b3 }
            public static int[] ActionBarLayout;
            
            // aapt resource value: 0
            public const int ActionBarLayout_android_layout_gravity = 0;
            
            // aapt resource value: { 0x7F01000C,0x7F01000D,0x7F01000E,0x7F01000F,0x7F010010,0x7F010011,0x7F010012 }
            public static int[] ActionBarWindow;
            
            // aapt resource value: 0
            public const int ActionBarWindow_windowActionBar = 0;
            
            // aapt resource value: 1
            public const int ActionBarWindow_windowActionBarOverlay = 1;
            
            // aapt resource value: 6
            public const int ActionBarWindow_windowFixedHeightMajor = 6;
            
            // aapt resource value: 4
            public const int ActionBarWindow_windowFixedHeightMinor = 4;
            
            // aapt resource value: 3
            public const int ActionBarWindow_windowFixedWidthMajor = 3;
            
            // aapt resource value: 5
            public const int ActionBarWindow_windowFixedWidthMinor = 5;
            
            // aapt resource value: 2
            public const int ActionBarWindow_windowSplitActionBar = 2;
            
            // aapt resource value: { 0x0101013f }
            public static int[] ActionMenuItemView;
            
            // aapt resource value: 0
            public const int ActionMenuItemView_android_minWidth = 0;
            
            // aapt resource value: empty
            public static int[] ActionMenuView;
            
            // aapt resource value: { 0x7F010032,0x7F010036,0x7F010037,0x7F01003B,0x7F01003D }
            public static int[] ActionMode;
            
            // aapt resource value: 3
            public const int ActionMode_background = 3;
            
            // aapt resource value: 4
            public const int ActionMode_backgroundSplit = 4;
            
            // aapt resource value: 0
            public const int ActionMode_height = 0;
            
            // aapt resource value: 2
            public const int ActionMode_subtitleTextStyle = 2;
            
            // aapt resource value: 1
            public const int ActionMode_titleTextStyle = 1;
            
            // aapt resource value: { 0x7F010076,0x7F010077 }
            public static int[] ActivityChooserView;
            
            // aapt resource value: 1
            public const int ActivityChooserView_expandActivityOverflowButtonDrawable = 1;
            
            // aapt resource value: 0
            public const int ActivityChooserView_initialActivityCount = 0;
            
            // aapt resource value: { 0x7F010079 }
            public static int[] CompatTextView;
            
            // aapt resource value: 0
            public const int CompatTextView_textAllCaps = 0;
            
            // aapt resource value: { 0x7F010083,0x7F010084,0x7F010085,0x7F010086 }
            public static int[] FlowLayout;
            
            // aapt resource value: 3
            public const int FlowLayout_debugDraw = 3;
            
            // aapt resource value: 2
            public const int FlowLayout_flowOrientation = 2;
            
            // aapt resource value: 0
            public const int FlowLayout_horizontalSpacing = 0;
            
            // aapt resource value: 1
            public const int FlowLayout_verticalSpacing = 1;
            
            // aapt resource value: { 0x7F010087,0x7F010088,0x7F010089 }
            public static int[] FlowLayout_LayoutParams;
            
            // aapt resource value: 1
            public const int FlowLayout_LayoutParams_layout_horizontalSpacing = 1;
            
            // aapt resource value: 0
            public const int FlowLayout_LayoutParams_layout_newLine = 0;
            
            // aapt resource value: 2
            public const int FlowLayout_LayoutParams_layout_verticalSpacing = 2;
            
            // aapt resource value: { 0x7F010000,0x7F010001,0x7F010002,0x7F010003,0x7F010004,0x7F010005,0x7F010006 }
            public static int[] GridLayout;
            
            // aapt resource value: 4
            public const int GridLayout_alignmentMode = 4;
            
            // aapt resource value: 2
            public const int GridLayout_columnCount = 2;
            
            // aapt resource value: 6
            public const int GridLayout_columnOrderPreserved = 6;
            
            // aapt resource value: 0
            public const int GridLayout_orientation = 0;
            
            // aapt resource value: 1
            public const int GridLayout_rowCount = 1;
            
            // aapt resource value: 5
            public const int GridLayout_rowOrderPreserved = 5;
            
            // aapt resource value: 3
            public const int GridLayout_useDefaultMargins = 3;
            
            // aapt resource value: { 0x010100f4,0x010100f5,0x010100f6,0x010100f7,0x010100f8,0x010100f9,0x010100fa,0x7F010007,0x7F010008,0x7F010009,0x7F01000A,0x7F01000B }
            public static int[] GridLayout_Layout;
            
            // aapt resource value: 1
            public const int GridLayout_Layout_android_layout_height = 1;
            
            // aapt resource value: 2
            public const int GridLayout_Layout_android_layout_margin = 2;
            
            // aapt resource value: 6
            public const int GridLayout_Layout_android_layout_marginBottom = 6;
            
            // aapt resource value: 3
            public const int GridLayout_Layout_android_layout_marginLeft = 3;
            
            // aapt resource value: 5
            public const int GridLayout_Layout_android_layout_marginRight = 5;
            
            // aapt resource value: 4
            public const int GridLayout_Layout_android_layout_marginTop = 4;
            
            // aapt resource value: 0
            public const int GridLayout_Layout_android_layout_width = 0;
            
            // aapt resource value: 9
            public const int GridLayout_Layout_layout_column = 9;
            
            // aapt resource value: 10
            public const int GridLayout_Layout_layout_columnSpan = 10;
            
            // aapt resource value: 11
            public const int GridLayout_Layout_layout_gravity = 11;
            
            // aapt resource value: 7
            public const int GridLayout_Layout_layout_row = 7;
            
            // aapt resource value: 8
            public const int GridLayout_Layout_layout_rowSpan = 8;
            
            // aapt resource value: { 0x7F01003A,0x7F010061,0x7F010062 }
            public static int[] LinearLayoutICS;
            
            // aapt resource value: 0
            public const int LinearLayoutICS_divider = 0;
            
            // aapt resource value: 2
            public const int LinearLayoutICS_dividerPadding = 2;
            
            // aapt resource value: 1
            public const int LinearLayoutICS_showDividers = 1;
            
            // aapt resource value: { 0x0101000e,0x010100d0,0x01010194,0x010101de,0x010101df,0x010101e0 }
            public static int[] MenuGroup;
            
            // aapt resource value: 5
            public const int MenuGroup_android_checkableBehavior = 5;
            
            // aapt resource value: 0
            public const int MenuGroup_android_enabled = 0;
            
            // aapt resource value: 1
            public const int MenuGroup_android_id = 1;
            
            // aapt resource value: 3
            public const int MenuGroup_android_menuCategory = 3;
            
            // aapt resource value: 4
            public const int MenuGroup_android_orderInCategory = 4;
            
            // aapt resource value: 2
            public const int MenuGroup_android_visible = 2;
            
            // aapt resource value: { 0x01010002,0x0101000e,0x010100d0,0x01010106,0x01010194,0x010101de,0x010101df,0x010101e1,0x010101e2,0x010101e3,0x010101e4,0x010101e5,0x0101026f,0x7F010059,0x7F01005A,0x7F01005B,0x7F01005C }
            public static int[] MenuItem;
            
            // aapt resource value: 14
            public const int MenuItem_actionLayout = 14;
            
            // aapt resource value: 16
            public const int MenuItem_actionProviderClass = 16;
            
            // aapt resource value: 15
            public const int MenuItem_actionViewClass = 15;
            
            // aapt resource value: 9
            public const int MenuItem_android_alphabeticShortcut = 9;
            
            // aapt resource value: 11
            public const int MenuItem_android_checkable = 11;
            
            // aapt resource value: 3
            public const int MenuItem_android_checked = 3;
            
            // aapt resource value: 1
            public const int MenuItem_android_enabled = 1;
            
            // aapt resource value: 0
            public const int MenuItem_android_icon = 0;
            
            // aapt resource value: 2
            public const int MenuItem_android_id = 2;
            
            // aapt resource value: 5
            public const int MenuItem_android_menuCategory = 5;
            
            // aapt resource value: 10
            public const int MenuItem_android_numericShortcut = 10;
            
            // aapt resource value: 12
            public const int MenuItem_android_onClick = 12;
            
            // aapt resource value: 6
            public const int MenuItem_android_orderInCategory = 6;
            
            // aapt resource value: 7
            public const int MenuItem_android_title = 7;
            
            // aapt resource value: 8
            public const int MenuItem_android_titleCondensed = 8;
            
            // aapt resource value: 4
            public const int MenuItem_android_visible = 4;
            
            // aapt resource value: 13
            public const int MenuItem_showAsAction = 13;
            
            // aapt resource value: { 0x010100ae,0x0101012c,0x0101012d,0x0101012e,0x0101012f,0x01010130,0x01010131,0x01160057 }
            public static int[] MenuView;
            
            // aapt resource value: 4
            public const int MenuView_android_headerBackground = 4;
            
            // aapt resource value: 2
            public const int MenuView_android_horizontalDivider = 2;
            
            // aapt resource value: 5
            public const int MenuView_android_itemBackground = 5;
            
            // aapt resource value: 6
            public const int MenuView_android_itemIconDisabledAlpha = 6;
            
            // aapt resource value: 1
            public const int MenuView_android_itemTextAppearance = 1;
            
            // aapt resource value: 7
            public const int MenuView_android_preserveIconSpacing = 7;
            
            // aapt resource value: 3
            public const int MenuView_android_verticalDivider = 3;
            
            // aapt resource value: 0
            public const int MenuView_android_windowAnimationStyle = 0;
            
            // aapt resource value: { 0x0101011f,0x01010220,0x01010264,0x7F010066,0x7F010067 }
            public static int[] SearchView;
            
            // aapt resource value: 2
            public const int SearchView_android_imeOptions = 2;
            
            // aapt resource value: 1
            public const int SearchView_android_inputType = 1;
            
            // aapt resource value: 0
            public const int SearchView_android_maxWidth = 0;
            
            // aapt resource value: 3
            public const int SearchView_iconifiedByDefault = 3;
            
            // aapt resource value: 4
            public const int SearchView_queryHint = 4;
            
            // aapt resource value: { 0x010100af,0x01010175,0x01010176,0x01010262,0x010102ac,0x010102ad,0x7F01005D,0x7F01005E,0x7F01005F,0x7F010060 }
            public static int[] Spinner;
            
            // aapt resource value: 4
            public const int Spinner_android_dropDownHorizontalOffset = 4;
            
            // aapt resource value: 1
            public const int Spinner_android_dropDownSelector = 1;
            
            // aapt resource value: 5
            public const int Spinner_android_dropDownVerticalOffset = 5;
            
            // aapt resource value: 3
            public const int Spinner_android_dropDownWidth = 3;
            
            // aapt resource value: 0
            public const int Spinner_android_gravity = 0;
            
            // aapt resource value: 2
            public const int Spinner_android_popupBackground = 2;
            
            // aapt resource value: 9
            public const int Spinner_disableChildrenWhenDisabled = 9;
            
            // aapt resource value: 8
            public const int Spinner_popupPromptView = 8;
            
            // aapt resource value: 6
            public const int Spinner_prompt = 6;
            
            // aapt resource value: 7
            public const int Spinner_spinnerMode = 7;
            
            // aapt resource value: { 0x7F01007C,0x7F01007D,0x7F01007E,0x7F01007F,0x7F010080,0x7F010081,0x7F010082 }
            public static int[] TextProgressBar;
            
            // aapt resource value: 5
            public const int TextProgressBar_isBad = 5;
            
            // aapt resource value: 4
            public const int TextProgressBar_isGood = 4;
            
            // aapt resource value: 6
            public const int TextProgressBar_isNeutral = 6;
            
            // aapt resource value: 3
            public const int TextProgressBar_status = 3;
            
            // aapt resource value: 0
            public const int TextProgressBar_text = 0;
            
            // aapt resource value: 1
            public const int TextProgressBar_textColor = 1;
            
            // aapt resource value: 2
            public const int TextProgressBar_textSize = 2;
            
            // aapt resource value: { 0x7F010053,0x7F010054,0x7F010055,0x7F010056,0x7F010057,0x7F010058 }
            public static int[] Theme;
            
            // aapt resource value: 0
            public const int Theme_actionDropDownStyle = 0;
            
            // aapt resource value: 1
            public const int Theme_dropdownListPreferredItemHeight = 1;
            
            // aapt resource value: 5
            public const int Theme_listChoiceBackgroundIndicator = 5;
            
            // aapt resource value: 4
            public const int Theme_panelMenuListTheme = 4;
            
            // aapt resource value: 3
            public const int Theme_panelMenuListWidth = 3;
            
            // aapt resource value: 2
            public const int Theme_popupMenuStyle = 2;
            
            // aapt resource value: { 0x010100da,0x7F010044,0x7F010045 }
            public static int[] View;
            
            // aapt resource value: 0
            public const int View_android_focusable = 0;
            
            // aapt resource value: 2
            public const int View_paddingEnd = 2;
            
            // aapt resource value: 1
            public const int View_paddingStart = 1;
            
            // aapt resource value: { 0x7F01007A,0x7F01007B }
            public static int[] statusbutton;
            
            // aapt resource value: 1
            public const int statusbutton_state_checked = 1;
            
            // aapt resource value: 0
            public const int statusbutton_state_dimmed = 0;
            
            static Styleable() {
                global::Eclipse.Logbook.Resource.Styleable.ActionBar = new int[] {
                        2130772017,
                        2130772018,
                        2130772019,
                        2130772020,
                        2130772021,
                        2130772022,
                        2130772023,
                        2130772024,
                        2130772025,
                        2130772026,
                        2130772027,
                        2130772028,
                        2130772029,
                        2130772030,
                        2130772031,
                        2130772032,
                        2130772033,
                        2130772034,
                        2130772035};
                global::Eclipse.Logbook.Resource.Styleable.ActionBarLayout = new int[] {
                        16842931};
                global::Eclipse.Logbook.Resource.Styleable.ActionBarWindow = new int[] {
                        2130771980,
                        2130771981,
                        2130771982,
                        2130771983,
                        2130771984,
                        2130771985,
                        2130771986};
                global::Eclipse.Logbook.Resource.Styleable.ActionMenuItemView = new int[] {
                        16843071};
                global::Eclipse.Logbook.Resource.Styleable.ActionMode = new int[] {
                        2130772018,
                        2130772022,
                        2130772023,
                        2130772027,
                        2130772029};
                global::Eclipse.Logbook.Resource.Styleable.ActivityChooserView = new int[] {
                        2130772086,
                        2130772087};
                global::Eclipse.Logbook.Resource.Styleable.CompatTextView = new int[] {
                        2130772089};
                global::Eclipse.Logbook.Resource.Styleable.FlowLayout = new int[] {
                        2130772099,
                        2130772100,
                        2130772101,
                        2130772102};
                global::Eclipse.Logbook.Resource.Styleable.FlowLayout_LayoutParams = new int[] {
                        2130772103,
                        2130772104,
                        2130772105};
                global::Eclipse.Logbook.Resource.Styleable.GridLayout = new int[] {
                        2130771968,
                        2130771969,
                        2130771970,
                        2130771971,
                        2130771972,
                        2130771973,
                        2130771974};
                global::Eclipse.Logbook.Resource.Styleable.GridLayout_Layout = new int[] {
                        16842996,
                        16842997,
                        16842998,
                        16842999,
                        16843000,
                        16843001,
                        16843002,
                        2130771975,
                        2130771976,
                        2130771977,
                        2130771978,
                        2130771979};
                global::Eclipse.Logbook.Resource.Styleable.LinearLayoutICS = new int[] {
                        2130772026,
                        2130772065,
                        2130772066};
                global::Eclipse.Logbook.Resource.Styleable.MenuGroup = new int[] {
                        16842766,
                        16842960,
                        16843156,
                        16843230,
                        16843231,
                        16843232};
                global::Eclipse.Logbook.Resource.Styleable.MenuItem = new int[] {
                        16842754,
                        16842766,
                        16842960,
                        16843014,
                        16843156,
                        16843230,
                        16843231,
                        16843233,
                        16843234,
                        16843235,
                        16843236,
                        16843237,
                        16843375,
                        2130772057,
                        2130772058,
                        2130772059,
                        2130772060};
                global::Eclipse.Logbook.Resource.Styleable.MenuView = new int[] {
                        16842926,
                        16843052,
                        16843053,
                        16843054,
                        16843055,
                        16843056,
                        16843057,
                        18219095};
                global::Eclipse.Logbook.Resource.Styleable.SearchView = new int[] {
                        16843039,
                        16843296,
                        16843364,
                        2130772070,
                        2130772071};
                global::Eclipse.Logbook.Resource.Styleable.Spinner = new int[] {
                        16842927,
                        16843125,
                        16843126,
                        16843362,
                        16843436,
                        16843437,
                        2130772061,
                        2130772062,
                        2130772063,
                        2130772064};
                global::Eclipse.Logbook.Resource.Styleable.TextProgressBar = new int[] {
                        2130772092,
                        2130772093,
                        2130772094,
                        2130772095,
                        2130772096,
                        2130772097,
                        2130772098};
                global::Eclipse.Logbook.Resource.Styleable.Theme = new int[] {
                        2130772051,
                        2130772052,
                        2130772053,
                        2130772054,
                        2130772055,
                        2130772056};
                global::Eclipse.Logbook.Resource.Styleable.View = new int[] {
                        16842970,
                        2130772036,
                        2130772037};
                global::Eclipse.Logbook.Resource.Styleable.statusbutton = new int[] {
                        2130772090,
                        2130772091};
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Styleable() {
            }
        }
    }
}
