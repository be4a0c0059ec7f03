/*
 * A SimHub plugin that, for iRacing only, publishes extra properties: details of up to five cars
 * ahead and five behind, the player's class colour, licence, rating and position in class, one
 * true-or-false value per session flag, and a push-to-pass count and state. Init registers every
 * property with a default, attaches the game-state handler and loads the settings. DataUpdate then
 * runs on each update and compares the new frame with the old one. It blanks slots that emptied,
 * refills slots by car number, republishes flags when they change and advances the push-to-pass
 * counters. Two latches and four counters carry state from one update to the next. The game-stop
 * handler returns all of them, and every property, to the Init defaults, and End saves the
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GameReaderCommon;
using IRacingReader;
using iRacingSDK;
using SimHub.Plugins;
using SimHub.Logging;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

namespace Zenmetix.iRacingExtraProperties {
    /// <summary>
    /// These attributes give the name, author and description SimHub shows for this plugin type.
    /// They are separate from the attributes on IRacingExtraProperties.
    /// </summary>
    [PluginDescription("Add some iRacing specific properties to SimHub")]
    [PluginAuthor("Zenmetix")]
    [PluginName("iRacing Extra Properties")]
    public class iRacingExtraProperties : IPlugin, IDataPlugin, IWPFSettings {
        /// <summary>
        /// IPlugin requires this property and the host assigns it. The methods here use the
        /// pluginManager argument they receive, not this property.
        /// </summary>
        public PluginManager PluginManager { get; set; }
        /// <summary>
        /// Init assigns this from the saved settings or a fresh default object. End writes it back,
        /// and SettingsControl binds its inputs to it.
        /// </summary>
        public IRacingExtraPropertiesSettings Settings;

        /// <summary>
        /// Idle state has the release counter one step away from the push counter. Equal values
        /// mean push-to-pass is active. These start values are repeated on session change and on
        /// game stop and must stay in step with them.
        /// </summary>
        int pushToPassCountRace = 10;
        /// <summary>
        /// Outside races the count starts at 0 and the release counter at 1, so the release counter
        /// starts one ahead.
        /// </summary>
        int pushToPassCountNotRace = 0;
        /// <summary>
        /// Here 9 trails the race count of 10 by one. The race engage rule reads count greater than
        /// release as idle.
        /// </summary>
        int throttleReleaseRace = 9;
        int throttleReleaseNotRace = 1;
        /// <summary>
        /// Set to 1 once the player's own licence, rating and class colour are published. It stops
        /// the full-list lookup from repeating the player search every frame, and it is cleared
        /// when the game stops.
        /// </summary>
        int playerData = 0;
        /// <summary>
        /// Set to 1 once the flags are published, so the first frame publishes them even when
        /// they did not change. It is cleared when the game stops.
        /// </summary>
        int flagsData = 0;

        /// <summary>
        /// Everything here runs only for iRacing while the game is running and both frames exist.
        /// </summary>
        public void DataUpdate(PluginManager pluginManager, ref GameData data) {
            // The name test is an exact match, casing included. Without an old frame there is
            // nothing to compare, so the whole update is skipped.
            if (data.GameName == "IRacing" && data.GameRunning && data.OldData != null && data.NewData != null) {
                // Both frames must carry the raw iRacing sample. The session driver list,
                // telemetry flags and the PushToPass value are read from these.
                if (data?.NewData?.GetRawDataObject() is DataSampleEx rawNew && data?.OldData?.GetRawDataObject() is DataSampleEx rawOld) {
                    // Fast leave of car
                    if (!Equals(data.NewData.OpponentsAheadOnTrack.Count, data.OldData.OpponentsAheadOnTrack.Count)) {
                        // When the number of cars ahead changes, every slot from index 4 down to
                        // the new count is blanked. Example: the count drops to 2, so slots 04, 03
                        // and 02 are cleared. Without this, cars that left would stay shown. A
                        // count of 5 or more clears nothing.
                        for (int oppCntA = 4; oppCntA >= data.NewData.OpponentsAheadOnTrack.Count; oppCntA--) {
                            // The blank values match the Init defaults, so a cleared slot looks
                            // the same as one that was never filled. This runs before the refill
                            // below in the same update. Example: the count grows from 2 to 3.
                            // Slots 04 and 03 are cleared, and slot 02 is refilled further down
                            // before the update ends.
                            pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_ClassColor", oppCntA), GetType(), "");
                            pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_LicenceColor", oppCntA), GetType(), "");
                            // "R 0.00" is the blank licence text, the same one Init registers.
                            pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_LicenceString", oppCntA), GetType(), "R 0.00");
                            pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_CarName", oppCntA), GetType(), "");
                            pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_IRating", oppCntA), GetType(), 0);
                            // A zero-length TimeSpan is the blank lap time.
                            pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_LastLapTime", oppCntA), GetType(), new TimeSpan(0, 0, 0));
                            pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_PositionInClass", oppCntA), GetType(), 0);
                            pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_RelativeGapToPlayer", oppCntA), GetType(), 0);
                            pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_GapToPlayer", oppCntA), GetType(), 0);
                            pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_CarNumber", oppCntA), GetType(), 0);
                            pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_Name", oppCntA), GetType(), "");
                        }
                    }
                    if (!Equals(data.NewData.OpponentsBehindOnTrack.Count, data.OldData.OpponentsBehindOnTrack.Count)) {
                        // The same blanking is done for the slots behind the player.
                        for (int oppCntB = 4; oppCntB >= data.NewData.OpponentsBehindOnTrack.Count; oppCntB--) {
                            // Example: the behind count rises from 1 to 3. Slots 04 and 03 are
                            // cleared here, and slots 00 to 02 can be refilled below in the same
                            // update.
                            pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_ClassColor", oppCntB), GetType(), "");
                            pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_LicenceColor", oppCntB), GetType(), "");
                            pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_LicenceString", oppCntB), GetType(), "R 0.00");
                            pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_CarName", oppCntB), GetType(), "");
                            pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_IRating", oppCntB), GetType(), 0);
                            pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_LastLapTime", oppCntB), GetType(), new TimeSpan(0, 0, 0));
                            pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_PositionInClass", oppCntB), GetType(), 0);
                            pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_RelativeGapToPlayer", oppCntB), GetType(), 0);
                            pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_GapToPlayer", oppCntB), GetType(), 0);
                            pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_CarNumber", oppCntB), GetType(), 0);
                            pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_Name", oppCntB), GetType(), "");
                        }
                    }

                    // Find Player
                    for (int oppCnt = 0; oppCnt < data.NewData.Opponents.Count; oppCnt++) {
                        // This loop walks SimHub's opponent list, not the session driver list. A
                        // match publishes that entry's position in class.
                        var players = data.NewData.Opponents;
                        var pos = players[oppCnt].PositionInClass;
                        var name = players[oppCnt].Name;
                        // string.Equals makes the match exact and case-sensitive. If two entries
                        // carry the player's name, the later one is written last and wins.
                        var currentName = data.NewData.PlayerName;
                        // Matching is by display name. If no opponent matches, the position keeps
                        // its previous value.
                        if (string.Equals(name, currentName)) {
                            // This is written on every update that has a match, not only when the
                            // position changes.
                            pluginManager.SetPropertyValue("iRacing_Player_PositionInClass", GetType(), pos);
                        }
                    }

                    // Find Opponents (as sometimes browsing within opponent list can have delay, search full driver list to get CarNumber, return opponent with that CarNumber)
                    for (int i = 0; i < rawNew.SessionData.DriverInfo.Drivers.Length; i++) {
                        // Each session driver supplies the class colour, licence colour and
                        // licence text for the slots. The car name, rating, lap time, position,
                        // gaps and name come from SimHub's opponent entry instead.
                        var oppData = rawNew.SessionData.DriverInfo.Drivers[i];
                        var classColor = oppData.CarClassColor;
                        var licence = oppData.LicColor;
                        var licenceString = oppData.LicString;
                        var iRacingRating = oppData.IRating;
                        // The car number is the key that joins this session entry to SimHub's
                        // ahead and behind lists.
                        var oppNo = oppData.CarNumber;
                        // After the player is found, this check is skipped for the rest of the
                        // list and for every later update.
                        if (playerData == 0) {
                            var name = oppData.UserName;
                            // The session list is matched on UserName, whereas the position search
                            // above matches the opponent entry's Name.
                            var currentName = data.NewData.PlayerName;
                            // The player is found by user name in the session list. Until a name
                            // matches, playerData stays 0 and the search repeats.
                            if (string.Equals(name, currentName)) {
                                pluginManager.SetPropertyValue("iRacing_Player_ClassColor", GetType(), classColor);
                                pluginManager.SetPropertyValue("iRacing_Player_LicenceColor", GetType(), licence);
                                pluginManager.SetPropertyValue("iRacing_Player_LicenceString", GetType(), licenceString);
                                // Once the latch is set, a later change of rating or licence
                                // during the run is not published until the game stops and the
                                // latch clears.
                                pluginManager.SetPropertyValue("iRacing_Player_IRating", GetType(), iRacingRating);
                                playerData = 1;
                            }
                        }

                        // The slot loops run inside the driver loop, so each driver is tested
                        // against up to five cars ahead and five behind. With 40 drivers that is
                        // up to 400 comparisons per update.
                        var dataOppAhead = data.NewData.OpponentsAheadOnTrack;
                        // Only slots 00 to 04 exist, matching the properties registered in Init.
                        for (int oppCntA = 0; oppCntA < data.NewData.OpponentsAheadOnTrack.Count && oppCntA < 5; oppCntA++) {
                            var oppNoA = dataOppAhead[oppCntA].CarNumber;
                            var carNameA = dataOppAhead[oppCntA].CarName;
                            var iRacingRatingA = dataOppAhead[oppCntA].IRacing_IRating;
                            var lastLapTimeA = dataOppAhead[oppCntA].LastLapTime;
                            var posInClassA = dataOppAhead[oppCntA].PositionInClass;
                            var relativeGapToPlayerA = dataOppAhead[oppCntA].RelativeGapToPlayer;
                            var gapToPlayerA = dataOppAhead[oppCntA].GaptoPlayer;
                            var nameA = dataOppAhead[oppCntA].Name;
                            // When two session drivers share this car number, both write the slot
                            // and the later one in the list wins. A slot with no matching driver
                            // keeps what it last showed, unless the count-change blanking cleared
                            // it.
                            if (string.Equals(oppNo, oppNoA)) {
                                // The slot number follows the index in SimHub's ahead list, so a
                                // car's slot moves whenever that list reorders.
                                pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_ClassColor", oppCntA), GetType(), classColor);
                                pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_LicenceColor", oppCntA), GetType(), licence);
                                pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_LicenceString", oppCntA), GetType(), licenceString);
                                pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_CarName", oppCntA), GetType(), carNameA);
                                // The slot rating is the opponent entry's IRacing_IRating, not the
                                // session entry's IRating that the player property uses.
                                pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_IRating", oppCntA), GetType(), iRacingRatingA);
                                pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_LastLapTime", oppCntA), GetType(), lastLapTimeA);
                                pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_PositionInClass", oppCntA), GetType(), posInClassA);
                                pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_RelativeGapToPlayer", oppCntA), GetType(), relativeGapToPlayerA);
                                // The relative gap and the plain gap are both copied straight from
                                // the opponent entry, with no conversion.
                                pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_GapToPlayer", oppCntA), GetType(), gapToPlayerA);
                                pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_CarNumber", oppCntA), GetType(), oppNoA);
                                pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_Name", oppCntA), GetType(), nameA);
                            }
                        }

                        // The behind slots follow the same rules as the ahead block: the slot
                        // number is the index in SimHub's behind list, capped at five.
                        var dataOppBehind = data.NewData.OpponentsBehindOnTrack;
                        for (int oppCntB = 0; oppCntB < data.NewData.OpponentsBehindOnTrack.Count && oppCntB < 5; oppCntB++) {
                            var oppNoB = dataOppBehind[oppCntB].CarNumber;
                            var carNameB = dataOppBehind[oppCntB].CarName;
                            var iRacingRatingB = dataOppBehind[oppCntB].IRacing_IRating;
                            var lastLapTimeB = dataOppBehind[oppCntB].LastLapTime;
                            var posInClassB = dataOppBehind[oppCntB].PositionInClass;
                            var relativeGapToPlayerB = dataOppBehind[oppCntB].RelativeGapToPlayer;
                            var gapToPlayerB = dataOppBehind[oppCntB].GaptoPlayer;
                            var nameB = dataOppBehind[oppCntB].Name;
                            // The same car-number test applies. The licence data comes from the
                            // session entry and the rest from the opponent entry.
                            if (string.Equals(oppNo, oppNoB)) {
                                pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_ClassColor", oppCntB), GetType(), classColor);
                                pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_LicenceColor", oppCntB), GetType(), licence);
                                pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_LicenceString", oppCntB), GetType(), licenceString);
                                pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_CarName", oppCntB), GetType(), carNameB);
                                // As for the ahead slots, this is SimHub's rating for the
                                // opponent.
                                pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_IRating", oppCntB), GetType(), iRacingRatingB);
                                pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_LastLapTime", oppCntB), GetType(), lastLapTimeB);
                                pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_PositionInClass", oppCntB), GetType(), posInClassB);
                                pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_RelativeGapToPlayer", oppCntB), GetType(), relativeGapToPlayerB);
                                pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_GapToPlayer", oppCntB), GetType(), gapToPlayerB);
                                pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_CarNumber", oppCntB), GetType(), oppNoB);
                                pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_Name", oppCntB), GetType(), nameB);
                            }
                        }
                    }

                    //Convert Flags to bool
                    var flagsNew = Convert.ToString(rawNew.Telemetry.SessionFlags);
                    // Both flag values are turned into text. The change test below compares that
                    // text, not the raw values.
                    var flagsOld = Convert.ToString(rawOld.Telemetry.SessionFlags);
                    // All flag properties are written on the first frame and then only when the
                    // flag text changes between frames, so they keep their last values in between.
                    if (!Equals(flagsNew, flagsOld) || flagsData == 0) {
                        // The latch is set before the writes, so the first-frame condition is used
                        // up in this same pass.
                        flagsData = 1;
                        // The full text is published as well, so a dashboard can read flags that
                        // are not split out below.
                        pluginManager.SetPropertyValue("iRacing_Flags_AllActiveFlags", GetType(), flagsNew);
                        // Contains is ordinal and case-sensitive, so each test needs the exact
                        // casing found in the flag text.
                        pluginManager.SetPropertyValue("iRacing_Flags_Checkered", GetType(), flagsNew.Contains("checkered"));
                        pluginManager.SetPropertyValue("iRacing_Flags_White", GetType(), flagsNew.Contains("white"));
                        // Green counts when "green" is at the very start of the flag text or
                        // follows a space. The word boundary after it keeps "greenHeld" from
                        // matching.
                        pluginManager.SetPropertyValue("iRacing_Flags_Green", GetType(), Regex.IsMatch(flagsNew, @"(^\b)green(\b)") || Regex.IsMatch(flagsNew, @" green(\b)"));
                        // The trailing word boundary keeps "yellowWaving" from also setting the
                        // plain yellow flag.
                        pluginManager.SetPropertyValue("iRacing_Flags_Yellow", GetType(), Regex.IsMatch(flagsNew, @"yellow(\b)"));
                        // Word boundaries on both sides make "red" count only as a separate word,
                        // not as letters inside a longer name.
                        pluginManager.SetPropertyValue("iRacing_Flags_Red", GetType(), Regex.IsMatch(flagsNew, @"(\b)red(\b)"));
                        // This is a plain Contains with no word-boundary test, so any flag name
                        // holding "blue" as a substring also sets it.
                        pluginManager.SetPropertyValue("iRacing_Flags_Blue", GetType(), flagsNew.Contains("blue"));
                        pluginManager.SetPropertyValue("iRacing_Flags_Debris", GetType(), flagsNew.Contains("debris"));
                        pluginManager.SetPropertyValue("iRacing_Flags_Crossed", GetType(), flagsNew.Contains("crossed"));
                        // This flag stands beside the plain Yellow test, not in its place. With
                        // only "yellowWaving" in the text, this one is true and Yellow stays
                        // false.
                        pluginManager.SetPropertyValue("iRacing_Flags_Yellowwaving", GetType(), flagsNew.Contains("yellowWaving"));
                        // Matching is case-sensitive, so the capital G in "oneLapToGreen" keeps
                        // the lowercase green pattern above from matching. This flag alone becomes
                        // true.
                        pluginManager.SetPropertyValue("iRacing_Flags_Onelaptogreen", GetType(), flagsNew.Contains("oneLapToGreen"));
                        // For the same word, this test and Green are exclusive: "greenHeld" sets
                        // only this one.
                        pluginManager.SetPropertyValue("iRacing_Flags_Greenheld", GetType(), flagsNew.Contains("greenHeld"));
                        pluginManager.SetPropertyValue("iRacing_Flags_Tentogo", GetType(), flagsNew.Contains("tenToGo"));
                        pluginManager.SetPropertyValue("iRacing_Flags_Fivetogo", GetType(), flagsNew.Contains("fiveToGo"));
                        pluginManager.SetPropertyValue("iRacing_Flags_Randomwaving", GetType(), flagsNew.Contains("randomWaving"));
                        // The trailing word boundary keeps "cautionWaving" from also setting plain
                        // caution.
                        pluginManager.SetPropertyValue("iRacing_Flags_Caution", GetType(), Regex.IsMatch(flagsNew, @"caution(\b)"));
                        // This is the counterpart of the plain caution test. With only
                        // "cautionWaving" present, this is true and Caution stays false.
                        pluginManager.SetPropertyValue("iRacing_Flags_Cautionwaving", GetType(), flagsNew.Contains("cautionWaving"));
                        pluginManager.SetPropertyValue("iRacing_Flags_Black", GetType(), flagsNew.Contains("black"));
                        pluginManager.SetPropertyValue("iRacing_Flags_Disqualify", GetType(), flagsNew.Contains("disqualify"));
                        pluginManager.SetPropertyValue("iRacing_Flags_Servicible", GetType(), flagsNew.Contains("servicible"));
                        pluginManager.SetPropertyValue("iRacing_Flags_Furled", GetType(), flagsNew.Contains("furled"));
                        pluginManager.SetPropertyValue("iRacing_Flags_Repair", GetType(), flagsNew.Contains("repair"));
                        // Each start test is its own property, and any number of them can be true
                        // in one update.
                        pluginManager.SetPropertyValue("iRacing_Flags_Starthidden", GetType(), flagsNew.Contains("startHidden"));
                        pluginManager.SetPropertyValue("iRacing_Flags_Startready", GetType(), flagsNew.Contains("startReady"));
                        pluginManager.SetPropertyValue("iRacing_Flags_Startset", GetType(), flagsNew.Contains("startSet"));
                        pluginManager.SetPropertyValue("iRacing_Flags_Startgo", GetType(), flagsNew.Contains("startGo"));

                    }

                    // Push to Pass
                    rawNew.Telemetry.TryGetValue("PushToPass", out object pushToPassN);
                    // When the key is missing, TryGetValue leaves the out value null. Equals(null,
                    // null) is then true and Convert.ToBoolean(null) is false, so no push is
                    // counted without the value.
                    rawOld.Telemetry.TryGetValue("PushToPass", out object pushToPassO);
                    // Throttle is compared with 100 exactly below. Any reading under 100, such as
                    // 99.9, counts as off full throttle, so a tiny lift already counts as a
                    // release.
                    var throttleN = data.NewData.Throttle;
                    var throttleO = data.OldData.Throttle;
                    var speedKmhN = data.NewData.SpeedKmh;
                    // The weekend category from the session info decides whether push-to-pass is
                    // tracked at all.
                    var category = rawNew.SessionData.WeekendInfo.Category;
                    // Session type names are compared as text. Only "Race" selects the race
                    // counters, and every other name uses the counting-up rule.
                    var sessionNew = data.NewData.SessionTypeName;
                    var sessionOld = data.OldData.SessionTypeName;
                    // Any change of session type restarts both counter pairs at their idle start
                    // values, so counts never carry from practice into a race.
                    if (!Equals(sessionNew, sessionOld)) {
                        // These are the same four start values as the field initialisers and the
                        // game-stop handler.
                        pushToPassCountRace = 10;
                        pushToPassCountNotRace = 0;
                        throttleReleaseRace = 9;
                        throttleReleaseNotRace = 1;
                    }

                    // Push-to-pass is only tracked when the weekend category is "Road". In any
                    // other category the count is published as the string "Off" rather than a
                    // number, so dashboards reading it must handle both types.
                    if (category == "Road") {
                        // This branch reads and writes only the race pair. The other pair keeps
                        // its values until a session change or a game stop resets it.
                        if (sessionNew == "Race") {
                            // Race mode counts down from 10 pushes. pushToPassCountRace holds the
                            // pushes left, and throttleReleaseRace trails it by one while the
                            // system is idle. The two are equal only while a push is active. A
                            // release from full throttle decrements throttleReleaseRace only when
                            // it is not below the count, which means only while a push is active.
                            // Example: 10/9 is idle; a press gives 9/9, which is active; lifting
                            // off gives 9/8, idle again.
                            if (throttleO == 100 && throttleN < 100 && !(throttleReleaseRace < pushToPassCountRace)) //throttle release
                            {
                                // Trace of the last push: at 1/0 (idle) a press gives 0/0, which
                                // is active, and a lift gives 0/-1. The count is now 0, so no
                                // further push is counted.
                                throttleReleaseRace--;
                            }

                            // A push is counted only on a change of the PushToPass telemetry value
                            // to true, at full throttle, above 1 km/h, with pushes left, and while
                            // idle (count greater than release). This stops a held button or
                            // repeated frames from counting twice. The count never goes below 0.
                            if (!Equals(pushToPassN, pushToPassO) && Convert.ToBoolean(pushToPassN) && throttleN == 100 && speedKmhN > 1 && pushToPassCountRace > 0 && pushToPassCountRace > throttleReleaseRace) {
                                // The release test runs first, but one update can never both
                                // release and engage. A release needs throttleN below 100, while
                                // an engage needs it equal to 100.
                                pushToPassCountRace--; //engaged
                            }

                            // The count is published on every update of a Road race, whether or
                            // not it changed.
                            pluginManager.SetPropertyValue("iRacing_PushToPassCount", GetType(), pushToPassCountRace);
                            // Active is true exactly while both counters are equal, that is
                            // between an engage and the next throttle release.
                            pluginManager.SetPropertyValue("iRacing_PushToPassActive", GetType(), throttleReleaseRace == pushToPassCountRace);
                        }
                        else {
                            // Outside races the counters run upward from 0 and 1.
                            // throttleReleaseNotRace advances only when it is not ahead of the
                            // count, meaning only while a push is active. Example: 0/1 is idle; a
                            // press gives 1/1, active; a lift gives 1/2, idle.
                            if (throttleO == 100 && throttleN < 100 && !(throttleReleaseNotRace > pushToPassCountNotRace)) {
                                // Continuing the trace: a second press from 1/2 gives 2/2 and a
                                // lift gives 2/3. The count therefore shows the pushes used so far
                                // in the session.
                                throttleReleaseNotRace++;
                            }

                            // Engage mirrors the race rule, with the count increasing and no upper
                            // limit.
                            if (!Equals(pushToPassN, pushToPassO) && Convert.ToBoolean(pushToPassN) && throttleN == 100 && speedKmhN > 1 && pushToPassCountNotRace < throttleReleaseNotRace) {
                                // With no upper limit, the only guard is count below release, and
                                // that holds only while idle.
                                pushToPassCountNotRace++;
                            }

                            // This is the same property the race branch writes, so a dashboard
                            // sees one count whichever rule is in force.
                            pluginManager.SetPropertyValue("iRacing_PushToPassCount", GetType(), pushToPassCountNotRace);
                            pluginManager.SetPropertyValue("iRacing_PushToPassActive", GetType(), throttleReleaseNotRace == pushToPassCountNotRace);
                        }
                        // Allowed is written as true on each update in Road sessions and as false
                        // below otherwise.
                        pluginManager.SetPropertyValue("iRacing_PushToPassAllowed", GetType(), true);
                    }
                    else {
                        // Outside Road sessions only Allowed and Count are written.
                        // PushToPassActive keeps the last value it was given.
                        pluginManager.SetPropertyValue("iRacing_PushToPassAllowed", GetType(), false);
                        pluginManager.SetPropertyValue("iRacing_PushToPassCount", GetType(), "Off");
                    }
                }
            }
        }

        /// <summary>
        /// This saves the whole Settings object read in Init, including any change made through the
        /// settings screen bound to it.
        /// </summary>
        public void End(PluginManager pluginManager) {
            // Settings are saved under the same key that Init reads.
            this.SaveCommonSettings("GeneralSettings", Settings);
        }

        /// <summary>
        /// A new SettingsControl is built on each call. It receives this instance, and because this
        /// is the iRacingExtraProperties type, the control binds to this instance's Settings.
        /// </summary>
        public Control GetWPFSettingsControl(PluginManager pluginManager) {
            return new SettingsControl(this);
        }

        /// <summary>
        /// Init runs before any update. It attaches the game-stop reset, loads the settings, then
        /// registers every property that DataUpdate and the reset later write, each with the same
        /// default the reset restores.
        /// </summary>
        public void Init(PluginManager pluginManager) {
            pluginManager.GameStateChanged += PluginManager_GameStateChanged;
            SimHub.Logging.Current.Info("Starting plugin");

            // ReadCommonSettings returns the object saved under "GeneralSettings". When none is
            // stored, it calls the factory to get a new one with the class defaults.
            Settings = this.ReadCommonSettings("GeneralSettings", () => new IRacingExtraPropertiesSettings());

            // This is published as true once Init runs, and nothing here sets it back to false.
            pluginManager.AddProperty("PluginRunning", GetType(), true);
            // A fixed text is published here. It is not read from the Version class.
            pluginManager.AddProperty("UniversalSimHubDashforiRacing_CurrentVersion", GetType(), "1.54");

            // Slot indices 0 to 4 are formatted as two digits, as in iRacing_DriverAhead_00.
            // DataUpdate and the reset use the same names.
            for (int oppCnt = 0; oppCnt <= 4; oppCnt++) {
                // Each slot starts with empty text, zero numbers and a zero TimeSpan. The blanking
                // in DataUpdate and the game-stop reset write these same values.
                pluginManager.AddProperty(string.Format("iRacing_DriverAhead_{0:00}_ClassColor", oppCnt), GetType(), "");
                pluginManager.AddProperty(string.Format("iRacing_DriverAhead_{0:00}_LicenceString", oppCnt), GetType(), "R 0.00");
                pluginManager.AddProperty(string.Format("iRacing_DriverAhead_{0:00}_LicenceColor", oppCnt), GetType(), "");
                pluginManager.AddProperty(string.Format("iRacing_DriverAhead_{0:00}_CarName", oppCnt), GetType(), "");
                // The numeric defaults are int 0. DataUpdate later writes the source value's own
                // type under the same name.
                pluginManager.AddProperty(string.Format("iRacing_DriverAhead_{0:00}_IRating", oppCnt), GetType(), 0);
                pluginManager.AddProperty(string.Format("iRacing_DriverAhead_{0:00}_LastLapTime", oppCnt), GetType(), new TimeSpan(0, 0, 0));
                pluginManager.AddProperty(string.Format("iRacing_DriverAhead_{0:00}_PositionInClass", oppCnt), GetType(), 0);
                pluginManager.AddProperty(string.Format("iRacing_DriverAhead_{0:00}_RelativeGapToPlayer", oppCnt), GetType(), 0);
                pluginManager.AddProperty(string.Format("iRacing_DriverAhead_{0:00}_GapToPlayer", oppCnt), GetType(), 0);
                pluginManager.AddProperty(string.Format("iRacing_DriverAhead_{0:00}_CarNumber", oppCnt), GetType(), 0);
                pluginManager.AddProperty(string.Format("iRacing_DriverAhead_{0:00}_Name", oppCnt), GetType(), "");

                // The behind slots mirror the ahead slots, with the same eleven names under
                // DriverBehind.
                pluginManager.AddProperty(string.Format("iRacing_DriverBehind_{0:00}_ClassColor", oppCnt), GetType(), "");
                pluginManager.AddProperty(string.Format("iRacing_DriverBehind_{0:00}_LicenceColor", oppCnt), GetType(), "");
                pluginManager.AddProperty(string.Format("iRacing_DriverBehind_{0:00}_LicenceString", oppCnt), GetType(), "R 0.00");
                pluginManager.AddProperty(string.Format("iRacing_DriverBehind_{0:00}_CarName", oppCnt), GetType(), "");
                pluginManager.AddProperty(string.Format("iRacing_DriverBehind_{0:00}_IRating", oppCnt), GetType(), 0);
                pluginManager.AddProperty(string.Format("iRacing_DriverBehind_{0:00}_LastLapTime", oppCnt), GetType(), new TimeSpan(0, 0, 0));
                pluginManager.AddProperty(string.Format("iRacing_DriverBehind_{0:00}_PositionInClass", oppCnt), GetType(), 0);
                pluginManager.AddProperty(string.Format("iRacing_DriverBehind_{0:00}_RelativeGapToPlayer", oppCnt), GetType(), 0);
                pluginManager.AddProperty(string.Format("iRacing_DriverBehind_{0:00}_GapToPlayer", oppCnt), GetType(), 0);
                pluginManager.AddProperty(string.Format("iRacing_DriverBehind_{0:00}_CarNumber", oppCnt), GetType(), 0);
                pluginManager.AddProperty(string.Format("iRacing_DriverBehind_{0:00}_Name", oppCnt), GetType(), "");
            }

            // The player properties start blank. The colour, licence and rating are filled once
            // the player is found in the session list, and the position is refreshed on every
            // update with a name match.
            pluginManager.AddProperty("iRacing_Player_ClassColor", GetType(), "");
            pluginManager.AddProperty("iRacing_Player_LicenceColor", GetType(), "");
            pluginManager.AddProperty("iRacing_Player_LicenceString", GetType(), "R 0.00");
            pluginManager.AddProperty("iRacing_Player_IRating", GetType(), 0);
            pluginManager.AddProperty("iRacing_Player_PositionInClass", GetType(), 0);

            // Converted Flags
            pluginManager.AddProperty("iRacing_Flags_AllActiveFlags", GetType(), "");
            // There is one true-or-false value per flag name, all false until the first iRacing
            // update publishes them.
            pluginManager.AddProperty("iRacing_Flags_Checkered", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_White", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Green", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Yellow", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Red", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Blue", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Debris", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Crossed", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Yellowwaving", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Onelaptogreen", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Greenheld", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Tentogo", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Fivetogo", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Randomwaving", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Caution", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Cautionwaving", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Black", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Disqualify", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Servicible", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Furled", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Repair", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Starthidden", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Startready", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Startset", GetType(), false);
            pluginManager.AddProperty("iRacing_Flags_Startgo", GetType(), false);

            // This is registered as the int 0, though DataUpdate can later write the string "Off"
            // under the same name.
            pluginManager.AddProperty("iRacing_PushToPassCount", GetType(), 0);
            // This stays false until a Road session is seen.
            pluginManager.AddProperty("iRacing_PushToPassAllowed", GetType(), false);
            pluginManager.AddProperty("iRacing_PushToPassActive", GetType(), false);

        }

        /// <summary>
        /// Init attaches this handler. It reacts only to a stop, and a start does nothing here. On
        /// the next run DataUpdate publishes again, because both latches are back at 0.
        /// </summary>
        private void PluginManager_GameStateChanged(bool running, PluginManager pluginManager) {
            // On stop, the counters, both latches and all published values return to
            // their Init defaults, so the next session starts clean.
            if (!running) {
                // These are the same start values as the field initialisers, so every game run
                // begins with 10 race pushes.
                pushToPassCountRace = 10;
                pushToPassCountNotRace = 0;
                throttleReleaseRace = 9;
                throttleReleaseNotRace = 1;

                // Clearing this latch makes the next run search the session list for the player
                // again.
                playerData = 0;
                // Clearing this latch forces every flag to be written on the first update of the
                // next run, even if the flag text then matches the old frame.
                flagsData = 0;

                // The count goes back to the int 0, even when it last held "Off".
                pluginManager.SetPropertyValue("iRacing_PushToPassCount", GetType(), 0);
                pluginManager.SetPropertyValue("iRacing_PushToPassActive", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_PushToPassAllowed", GetType(), false);

                // The player values return to their Init defaults.
                pluginManager.SetPropertyValue("iRacing_Player_ClassColor", GetType(), "");
                pluginManager.SetPropertyValue("iRacing_Player_LicenceColor", GetType(), "");
                pluginManager.SetPropertyValue("iRacing_Player_LicenceString", GetType(), "R 0.00");
                pluginManager.SetPropertyValue("iRacing_Player_IRating", GetType(), 0);
                pluginManager.SetPropertyValue("iRacing_Player_PositionInClass", GetType(), 0);

                // All five slots on each side are cleared, however many were filled, using the
                // same names Init registers.
                for (int oppCnt = 0; oppCnt <= 4; oppCnt++) {
                    pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_ClassColor", oppCnt), GetType(), "");
                    pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_LicenceColor", oppCnt), GetType(), "");
                    pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_LicenceString", oppCnt), GetType(), "R 0.00");
                    pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_CarName", oppCnt), GetType(), "");
                    pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_IRating", oppCnt), GetType(), 0);
                    pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_LastLapTime", oppCnt), GetType(), new TimeSpan(0, 0, 0));
                    pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_PositionInClass", oppCnt), GetType(), 0);
                    pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_RelativeGapToPlayer", oppCnt), GetType(), 0);
                    pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_GapToPlayer", oppCnt), GetType(), 0);
                    pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_CarNumber", oppCnt), GetType(), 0);
                    pluginManager.SetPropertyValue(string.Format("iRacing_DriverAhead_{0:00}_Name", oppCnt), GetType(), "");

                    pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_ClassColor", oppCnt), GetType(), "");
                    pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_LicenceColor", oppCnt), GetType(), "");
                    pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_LicenceString", oppCnt), GetType(), "R 0.00");
                    pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_CarName", oppCnt), GetType(), "");
                    pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_IRating", oppCnt), GetType(), 0);
                    pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_LastLapTime", oppCnt), GetType(), new TimeSpan(0, 0, 0));
                    pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_PositionInClass", oppCnt), GetType(), 0);
                    pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_RelativeGapToPlayer", oppCnt), GetType(), 0);
                    pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_GapToPlayer", oppCnt), GetType(), 0);
                    pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_CarNumber", oppCnt), GetType(), 0);
                    pluginManager.SetPropertyValue(string.Format("iRacing_DriverBehind_{0:00}_Name", oppCnt), GetType(), "");
                }

                // Every flag goes back to false and the flag text to empty, matching Init.
                pluginManager.SetPropertyValue("iRacing_Flags_AllActiveFlags", GetType(), "");
                pluginManager.SetPropertyValue("iRacing_Flags_Checkered", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_White", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Green", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Yellow", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Red", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Blue", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Debris", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Crossed", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Yellowwaving", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Onelaptogreen", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Greenheld", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Tentogo", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Fivetogo", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Randomwaving", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Caution", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Cautionwaving", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Black", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Disqualify", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Servicible", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Furled", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Repair", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Starthidden", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Startready", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Startset", GetType(), false);
                pluginManager.SetPropertyValue("iRacing_Flags_Startgo", GetType(), false);

            }
        }
    }
}
