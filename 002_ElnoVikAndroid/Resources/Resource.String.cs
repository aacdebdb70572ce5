/*
 * Holds integer identifiers for string resources as public constants in a String class nested
 * inside Resource, so other code can refer to each string by name instead of by number. Every
 * member is a const int, so its value is copied into calling code when that code is built, and a
 * changed number reaches callers only after they are rebuilt. A static constructor calls the
 * Android runtime's resource ID manager, and a private constructor means the class is used only
 * through its static members. The compiler warning about missing XML documentation on public
 * members is switched off at the top and restored at the end, which covers all of these
 * undocumented constants.
 */
#pragma warning disable 1591

namespace IxdeVex.Droid {
	public partial class Resource {
		
		public partial class String {
			
			/// <summary>
			/// The abc_ entries run from here to abc_toolbar_collapse_description, and their values
			/// begin at 2131689483. That is one above the highest value in the small block held by
			/// ApplicationName, Hello, Load_More and the eight SfPdfViewer names, which together
			/// cover 2131689472 to 2131689482.
			/// </summary>
			public const int abc_action_bar_home_description = 2131689483;
			
			public const int abc_action_bar_up_description = 2131689484;
			
			public const int abc_action_menu_overflow_description = 2131689485;
			
			public const int abc_action_mode_done = 2131689486;
			
			/// <summary>
			/// The listing follows the names and not the numbers. This entry is 2131689488, while
			/// abc_activity_chooser_view_see_all on the next line is 2131689487, so the later line
			/// holds the smaller value. Nothing in this class depends on that order, so callers
			/// should refer to the names and never assume that adjacent lines hold adjacent
			/// numbers.
			/// </summary>
			public const int abc_activitychooserview_choose_application = 2131689488;
			
			public const int abc_activity_chooser_view_see_all = 2131689487;
			
			public const int abc_capital_off = 2131689489;
			
			public const int abc_capital_on = 2131689490;
			
			public const int abc_font_family_body_1_material = 2131689491;
			
			public const int abc_font_family_body_2_material = 2131689492;
			
			public const int abc_font_family_button_material = 2131689493;
			
			public const int abc_font_family_caption_material = 2131689494;
			
			public const int abc_font_family_display_1_material = 2131689495;
			
			public const int abc_font_family_display_2_material = 2131689496;
			
			public const int abc_font_family_display_3_material = 2131689497;
			
			public const int abc_font_family_display_4_material = 2131689498;
			
			public const int abc_font_family_headline_material = 2131689499;
			
			public const int abc_font_family_menu_material = 2131689500;
			
			public const int abc_font_family_subhead_material = 2131689501;
			
			public const int abc_font_family_title_material = 2131689502;
			
			public const int abc_menu_alt_shortcut_label = 2131689503;
			
			public const int abc_menu_ctrl_shortcut_label = 2131689504;
			
			public const int abc_menu_delete_shortcut_label = 2131689505;
			
			public const int abc_menu_enter_shortcut_label = 2131689506;
			
			public const int abc_menu_function_shortcut_label = 2131689507;
			
			public const int abc_menu_meta_shortcut_label = 2131689508;
			
			public const int abc_menu_shift_shortcut_label = 2131689509;
			
			public const int abc_menu_space_shortcut_label = 2131689510;
			
			public const int abc_menu_sym_shortcut_label = 2131689511;
			
			public const int abc_prepend_shortcut_label = 2131689512;
			
			public const int abc_searchview_description_clear = 2131689514;
			
			public const int abc_searchview_description_query = 2131689515;
			
			public const int abc_searchview_description_search = 2131689516;
			
			public const int abc_searchview_description_submit = 2131689517;
			
			public const int abc_searchview_description_voice = 2131689518;
			
			/// <summary>
			/// abc_search_hint is 2131689513, one below the abc_searchview_ values 2131689514 to
			/// 2131689518 listed above it. This is another place where the position in the listing
			/// and the numeric order disagree.
			/// </summary>
			public const int abc_search_hint = 2131689513;
			
			public const int abc_shareactionprovider_share_with = 2131689519;
			
			public const int abc_shareactionprovider_share_with_application = 2131689520;
			
			public const int abc_toolbar_collapse_description = 2131689521;
			
			public const int appbar_scrolling_view_behavior = 2131689522;
			
			/// <summary>
			/// ApplicationName holds 2131689472, the smallest value in the class, even though it
			/// sits in the middle of the listing among the lower-case names.
			/// </summary>
			public const int ApplicationName = 2131689472;
			
			public const int bottom_sheet_behavior = 2131689523;
			
			public const int cancel_drop = 2131689524;
			
			public const int character_counter_content_description = 2131689525;
			
			public const int character_counter_pattern = 2131689526;
			
			public const int drop_above = 2131689527;
			
			public const int drop_below = 2131689528;
			
			public const int fab_transformation_scrim_behavior = 2131689529;
			
			public const int fab_transformation_sheet_behavior = 2131689530;
			
			/// <summary>
			/// Hello is 2131689473, the next value after ApplicationName, which again shows that
			/// the capitalised names take the lowest numbers.
			/// </summary>
			public const int Hello = 2131689473;
			
			public const int hide_bottom_view_on_scroll_behavior = 2131689531;
			
			/// <summary>
			/// The lb_ entries, from here through lb_search_bar_hint_with_title_speech, are 38
			/// constants numbered 2131689532 to 2131689569. Here each line is one higher than the
			/// line before, so the listing and the numbers happen to agree.
			/// </summary>
			public const int lb_control_display_fast_forward_multiplier = 2131689532;
			
			public const int lb_control_display_rewind_multiplier = 2131689533;
			
			public const int lb_guidedaction_continue_title = 2131689534;
			
			public const int lb_guidedaction_finish_title = 2131689535;
			
			public const int lb_media_player_error = 2131689536;
			
			public const int lb_navigation_menu_contentDescription = 2131689537;
			
			public const int lb_onboarding_accessibility_next = 2131689538;
			
			public const int lb_onboarding_get_started = 2131689539;
			
			public const int lb_playback_controls_closed_captioning_disable = 2131689540;
			
			public const int lb_playback_controls_closed_captioning_enable = 2131689541;
			
			public const int lb_playback_controls_fast_forward = 2131689542;
			
			public const int lb_playback_controls_fast_forward_multiplier = 2131689543;
			
			public const int lb_playback_controls_hidden = 2131689544;
			
			public const int lb_playback_controls_high_quality_disable = 2131689545;
			
			public const int lb_playback_controls_high_quality_enable = 2131689546;
			
			public const int lb_playback_controls_more_actions = 2131689547;
			
			public const int lb_playback_controls_pause = 2131689548;
			
			public const int lb_playback_controls_picture_in_picture = 2131689549;
			
			public const int lb_playback_controls_play = 2131689550;
			
			public const int lb_playback_controls_repeat_all = 2131689551;
			
			public const int lb_playback_controls_repeat_none = 2131689552;
			
			public const int lb_playback_controls_repeat_one = 2131689553;
			
			public const int lb_playback_controls_rewind = 2131689554;
			
			public const int lb_playback_controls_rewind_multiplier = 2131689555;
			
			public const int lb_playback_controls_shown = 2131689556;
			
			public const int lb_playback_controls_shuffle_disable = 2131689557;
			
			public const int lb_playback_controls_shuffle_enable = 2131689558;
			
			public const int lb_playback_controls_skip_next = 2131689559;
			
			public const int lb_playback_controls_skip_previous = 2131689560;
			
			public const int lb_playback_controls_thumb_down = 2131689561;
			
			public const int lb_playback_controls_thumb_down_outline = 2131689562;
			
			public const int lb_playback_controls_thumb_up = 2131689563;
			
			public const int lb_playback_controls_thumb_up_outline = 2131689564;
			
			public const int lb_playback_time_separator = 2131689565;
			
			public const int lb_search_bar_hint = 2131689566;
			
			public const int lb_search_bar_hint_speech = 2131689567;
			
			public const int lb_search_bar_hint_with_title = 2131689568;
			
			public const int lb_search_bar_hint_with_title_speech = 2131689569;
			
			public const int library_name = 2131689570;
			
			/// <summary>
			/// Load_More (2131689474) and load_more_items (2131689571), two lines below, are
			/// separate constants. C# names are case-sensitive, so mixing up the two spellings
			/// still compiles but selects a different resource.
			/// </summary>
			public const int Load_More = 2131689474;
			
			public const int load_more_items = 2131689571;
			
			public const int mtrl_chip_close_icon_content_description = 2131689572;
			
			public const int orb_search_action = 2131689573;
			
			public const int overflow_tab_title = 2131689574;
			
			public const int password_toggle_content_description = 2131689575;
			
			public const int path_password_eye = 2131689576;
			
			public const int path_password_eye_mask_strike_through = 2131689577;
			
			public const int path_password_eye_mask_visible = 2131689578;
			
			public const int path_password_strike_through = 2131689579;
			
			public const int search_menu_title = 2131689580;
			
			/// <summary>
			/// The two sfcalendar_ constants are 2131689581 and 2131689582. They fall between
			/// search_menu_title and the first sfpdfviewer_ entry in both the listing and the
			/// numbering.
			/// </summary>
			public const int sfcalendar_inlineviewalldaytext = 2131689581;
			
			public const int sfcalendar_inlineviewnoappointmenttext = 2131689582;
			
			/// <summary>
			/// The eight SfPdfViewer constants (2131689475 to 2131689482) are a family of their
			/// own, distinct from the lower-case sfpdfviewer_ names below. For example,
			/// SfPdfViewerCancel is 2131689475 while sfpdfviewer_cancel is 2131689592, so each
			/// spelling needs its own constant.
			/// </summary>
			public const int SfPdfViewerCancel = 2131689475;
			
			public const int SfPdfViewerCopy = 2131689476;
			
			public const int SfPdfViewerHighlight = 2131689477;
			
			public const int SfPdfViewerHyperlinkMessage = 2131689478;
			
			public const int SfPdfViewerHyperlinkMessageTitle = 2131689479;
			
			public const int SfPdfViewerHyperlinkOpen = 2131689480;
			
			public const int SfPdfViewerStrikethrough = 2131689481;
			
			public const int SfPdfViewerUnderline = 2131689482;
			
			/// <summary>
			/// The sfpdfviewer_ entries, from here through sfpdfviewer_yellowcolorbutton, are 73
			/// constants numbered 2131689583 to 2131689655, rising by one on each line. Names such
			/// as sfpdfviewer_thicknesthreebutton must be used exactly as spelled here, because a
			/// reference to any other spelling will not compile.
			/// </summary>
			public const int sfpdfviewer_annotationsbackbutton = 2131689583;
			
			public const int sfpdfviewer_annotationsbutton = 2131689584;
			
			public const int sfpdfviewer_arrowbackbutton = 2131689585;
			
			public const int sfpdfviewer_arrowbutton = 2131689586;
			
			public const int sfpdfviewer_backbutton = 2131689587;
			
			public const int sfpdfviewer_blackcolorbutton = 2131689588;
			
			public const int sfpdfviewer_bookmarksbackbutton = 2131689589;
			
			public const int sfpdfviewer_bookmarksbutton = 2131689590;
			
			public const int sfpdfviewer_bookmarksclosebutton = 2131689591;
			
			public const int sfpdfviewer_cancel = 2131689592;
			
			public const int sfpdfviewer_cancelsearchbutton = 2131689593;
			
			public const int sfpdfviewer_clearsearchbutton = 2131689594;
			
			public const int sfpdfviewer_colorbutton = 2131689595;
			
			public const int sfpdfviewer_continuouspagebutton = 2131689596;
			
			public const int sfpdfviewer_cyancolorbutton = 2131689597;
			
			public const int sfpdfviewer_deletebutton = 2131689598;
			
			public const int sfpdfviewer_done = 2131689599;
			
			public const int sfpdfviewer_ellipsebackbutton = 2131689600;
			
			public const int sfpdfviewer_ellipsebutton = 2131689601;
			
			public const int sfpdfviewer_fontsizebutton = 2131689602;
			
			public const int sfpdfviewer_freetextbutton = 2131689603;
			
			public const int sfpdfviewer_greencolorbutton = 2131689604;
			
			public const int sfpdfviewer_highlightbutton = 2131689605;
			
			public const int sfpdfviewer_highlighttextbackbutton = 2131689606;
			
			public const int sfpdfviewer_hinttext = 2131689607;
			
			public const int sfpdfviewer_inkbackbutton = 2131689608;
			
			public const int sfpdfviewer_inkbutton = 2131689609;
			
			public const int sfpdfviewer_linebackbutton = 2131689610;
			
			public const int sfpdfviewer_linebutton = 2131689611;
			
			public const int sfpdfviewer_magentacolorbutton = 2131689612;
			
			public const int sfpdfviewer_moreoptionsbutton = 2131689613;
			
			public const int sfpdfviewer_nextlevelbookmarksbutton = 2131689614;
			
			public const int sfpdfviewer_opacitybutton = 2131689615;
			
			public const int sfpdfviewer_pagedownbutton = 2131689616;
			
			public const int sfpdfviewer_pageupbutton = 2131689617;
			
			public const int sfpdfviewer_polygonbutton = 2131689618;
			
			public const int sfpdfviewer_previouslevelbookmarksbutton = 2131689619;
			
			public const int sfpdfviewer_printbutton = 2131689620;
			
			public const int sfpdfviewer_rectanglebackbutton = 2131689621;
			
			public const int sfpdfviewer_rectanglebutton = 2131689622;
			
			public const int sfpdfviewer_redcolorbutton = 2131689623;
			
			public const int sfpdfviewer_redobutton = 2131689624;
			
			public const int sfpdfviewer_redoinkbutton = 2131689625;
			
			public const int sfpdfviewer_savebutton = 2131689626;
			
			public const int sfpdfviewer_searchbackbutton = 2131689627;
			
			public const int sfpdfviewer_searchbarplaceholdertext = 2131689628;
			
			public const int sfpdfviewer_searchbutton = 2131689629;
			
			public const int sfpdfviewer_searchnextbutton = 2131689630;
			
			public const int sfpdfviewer_searchpreviousbutton = 2131689631;
			
			public const int sfpdfviewer_shapesbackbutton = 2131689632;
			
			public const int sfpdfviewer_shapesbutton = 2131689633;
			
			public const int sfpdfviewer_signaturebutton = 2131689634;
			
			public const int sfpdfviewer_signaturepad_cancel = 2131689635;
			
			public const int sfpdfviewer_signaturepad_clear = 2131689636;
			
			public const int sfpdfviewer_signaturepad_done = 2131689637;
			
			public const int sfpdfviewer_singlepagebutton = 2131689638;
			
			public const int sfpdfviewer_strikethroughbutton = 2131689639;
			
			public const int sfpdfviewer_strikethroughtextbackbutton = 2131689640;
			
			public const int sfpdfviewer_textbackbutton = 2131689641;
			
			public const int sfpdfviewer_textmarkupsbackbutton = 2131689642;
			
			public const int sfpdfviewer_textmarkupsbutton = 2131689643;
			
			public const int sfpdfviewer_thicknessbutton = 2131689644;
			
			public const int sfpdfviewer_thicknessfivebutton = 2131689645;
			
			public const int sfpdfviewer_thicknessninebutton = 2131689646;
			
			public const int sfpdfviewer_thicknessonebutton = 2131689647;
			
			public const int sfpdfviewer_thicknesssevenbutton = 2131689648;
			
			public const int sfpdfviewer_thicknesthreebutton = 2131689649;
			
			public const int sfpdfviewer_underlinebutton = 2131689650;
			
			public const int sfpdfviewer_underlinetextbackbutton = 2131689651;
			
			public const int sfpdfviewer_undobutton = 2131689652;
			
			public const int sfpdfviewer_undoinkbutton = 2131689653;
			
			public const int sfpdfviewer_viewmodebutton = 2131689654;
			
			public const int sfpdfviewer_yellowcolorbutton = 2131689655;
			
			/// <summary>
			/// At 2131689656 this is the largest value in the class. Together with the smallest,
			/// 2131689472, it spans 2131689656 − 2131689472 + 1 = 185 numbers, the same as the 185
			/// constants listed.
			/// </summary>
			public const int status_bar_notification_info_overflow = 2131689656;
			
			/// <summary>
			/// The runtime runs a static constructor at most once, before the class is first used.
			/// Because the fields are const, reading one is compiled into the caller as a literal
			/// and does not by itself trigger this constructor.
			/// </summary>
			static String() {
				// The global:: prefix makes the name Android resolve from the root namespace.
				// Without it, a type or namespace called Android inside IxdeVex.Droid could
				// capture the lookup and point it somewhere else.
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			/// <summary>
			/// The private constructor stops other code from creating instances, which leaves the
			/// constants and the static constructor as the only members in use. Inside Resource,
			/// the plain name String means this nested class rather than System.String, so code
			/// there that needs the text type must write string or System.String.
			/// </summary>
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
