/*
 * Turns each SimHub telemetry frame into plugin properties for iRacing dashboards, leaderboards
 * and relative views. DataUpdate handles the wheel image path and settings-derived properties on
 * every call. Only while iRacing is running and both frame snapshots exist does it read the raw
 * iRacing samples and work through the per-frame sections (toggles, flags, pit distances, sector
 * and stint timing, acceleration timers, hybrid). Sections gated by the tick intervals in fps10,
 * fps5, fps1 and every5sec follow. Per-car values live in dictionaries keyed by iRacing car index,
 * which the driver-collection block fills by matching car numbers, so the later loops depend on it
 * having run. Numbered Stopwatch_Start/Stop slots time the sections, and the gate end times are
 * stamped last.
 */
#region Namespace References
	using SimHub.Plugins;
	using GameReaderCommon;

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.IO;
	using Newtonsoft.Json;
	using System.Windows;
	using iRacingSDK;
#endregion

#region Namespace Declaration
namespace Zenmetix.iRacingExtraProperties
{
	public partial class IRacingExtraProperties : IPlugin, IDataPlugin, IWPFSettings
	{
		/// <summary>
		/// Called by the host once per telemetry frame; data carries both the new and the previous
		/// snapshot. Everything before the main gate runs even when another sim is active, so the
		/// wheel image and generic settings stay current outside iRacing. Everything after it reads
		/// and writes instance fields that persist between calls, so many values used early in a
		/// frame were produced by the previous frame or by the previous gated run.
		/// </summary>
		public void DataUpdate(PluginManager pluginManager, ref GameData data)
		{
			//Avoid useless code reading when iRacing is not the current sim game
			iRacingRunning = data.GameName == "IRacing" && data.GameRunning;

			// Slot 2 times only the wheel section, slot 1 the wheel plus generic settings, and
			// slot 0 runs until the end of the iRacing block, where its last reading becomes
			// lastExecutionTime. Slot 0 is stopped only inside that block.
			Stopwatch_Start(0);
			Stopwatch_Start(1);
			Stopwatch_Start(2);

			#region WheelProperties
			// When the AAA.MyWheelsOnly property reads true, the image path comes from another
			// plugin's AAA.WheelImagePath property. Otherwise it is built from the chosen wheel
			// name as an image-library path. Convert.ToBoolean on a null property value gives
			// false, so a missing AAA property falls through to the library image.
			if (Convert.ToBoolean(pluginManager.GetPropertyValue("AAA.MyWheelsOnly")))
				{
					WheelImagePathProp = Convert.ToString(pluginManager.GetPropertyValue("AAA.WheelImagePath"));
				}
				else
				{
					WheelImagePathProp = "library:Zenmetix\\Steering Wheels\\" + Settings.WheelImageName + ".png";
				}
				// The property is pushed only when the path differs from the last pushed one, so
				// an unchanged path costs one string comparison per frame.
				if (WheelImagePathProp != WheelImagePathPropOld)
				{
					// Settings.WheelImagePath is built from WheelImageName in both branches,
					// including the branch where the dashboard path comes from the AAA property.
					Settings.WheelImagePath = AppDomain.CurrentDomain.BaseDirectory + "\\ImageLibrary\\Zenmetix\\Steering Wheels\\" + Settings.WheelImageName + ".png";
					pluginManager.SetPropertyValue("WheelImagePath", this.GetType(), WheelImagePathProp);
					WheelImagePathPropOld = WheelImagePathProp;
				}
			#endregion
			Stopwatch_Stop(2);

			#region GenericSettings
			// Slot 3 times the generic settings push.
			Stopwatch_Start(3);
			// All settings-derived properties are pushed together, once, whenever
			// updateSettingsGeneric is true. The flag is cleared at the end of the block, so the
			// push repeats only after something sets it again.
			if (updateSettingsGeneric)
			{
				pluginManager.SetPropertyValue("FPS_Yellow_Threshold", this.GetType(), Settings.FPS_Yellow);
				pluginManager.SetPropertyValue("FPS_Red_Threshold", this.GetType(), Settings.FPS_Red);

				// Pairs of radio-style settings are encoded as numbers for the dashboard. Here the
				// first option gives 1 and any other state gives 2.
				pluginManager.SetPropertyValue("USDFIDashTexture", this.GetType(), Settings.USDFIDashTexture_1 ? 1 : 2);

				// A three-way choice: option 0 wins first, then option 1, and any other state maps
				// to 2.
				pluginManager.SetPropertyValue("USDFIDashLeftDisplayMode", this.GetType(), Settings.USDFIDashLeftDisplayMode_0 ? 0 : Settings.USDFIDashLeftDisplayMode_1 ? 1 : 2);


				pluginManager.SetPropertyValue("USDFIDashBestLapMode", this.GetType(), Settings.USDFIDashBestLapMode_0 ? 0 : 1);

				pluginManager.SetPropertyValue("USDFIDashFlagLights", this.GetType(), Settings.USDFIDashFlagLights ? 1 : 0);

				pluginManager.SetPropertyValue("USDFIDashScreenChangeAutomation", this.GetType(), Settings.USDFIDashScreenChangeAutomation);

				// The next and previous screen action names follow the same device precedence:
				// device 1 is tested first, then device 2, else the generic GraphicalDashPlugin
				// action.
				pluginManager.SetPropertyValue("USDFINextScreenActionName", this.GetType(), Settings.USDFIDevice_1 ? "GraphicalDashPlugin.USBD480_NextScreen" : Settings.USDFIDevice_2 ? "GraphicalDashPlugin.VOCORE_NextScreen" : "GraphicalDashPlugin.NextScreen");
				pluginManager.SetPropertyValue("USDFIPreviousScreenActionName", this.GetType(), Settings.USDFIDevice_1 ? "GraphicalDashPlugin.USBD480_PreviousScreen" : Settings.USDFIDevice_2 ? "GraphicalDashPlugin.VOCORE_PreviousScreen" : "GraphicalDashPlugin.PreviousScreen");
				pluginManager.SetPropertyValue("FuelToAddMode", this.GetType(), Settings.FuelToAddMode_0 ? 0 : 1);

				pluginManager.SetPropertyValue("iRacingOP_TrackInfoFlagLightsEnabled", this.GetType(), Settings.IRacingOP_TrackInfoFlagLightsEnabled ? 1 : 0);

				pluginManager.SetPropertyValue("iRacingOP_EnableCarTracker", this.GetType(), Settings.IRacingOP_EnableCarTracker ? 1 : 0);

				pluginManager.SetPropertyValue("iRacing_LeaderboardLayout_BackgroundOpacity", this.GetType(), Settings.LBBackgroundOpacity);

				// The 150 offset applies only outside races when right alignment is on. isRace is
				// still the previous frame's value at this point, because it is recomputed later
				// in the iRacing block.
				pluginManager.SetPropertyValue("iRacing_LeaderboardLayout_SLBOffsetA", this.GetType(), (isRace || !Settings.AlignSLBRight) ? 0 : 150);

				updateSettingsGeneric = false;
			}
			#endregion
			Stopwatch_Stop(3);
			Stopwatch_Stop(1);



			// The main iRacing block. It needs both snapshots non-null because nearly every
			// section compares new against old values.
			if (data.GameRunning && data.GameName == "IRacing" && data.OldData != null && data.NewData != null)
			{
				#region irData and irOldData extraction
				// If the raw object is not a DataSampleEx, irData keeps the sample from an earlier
				// frame rather than becoming null.
				if (data.NewData.GetRawDataObject() is IRacingReader.DataSampleEx newSample)
				{
					irData = newSample;
				}
				if (data.OldData.GetRawDataObject() is IRacingReader.DataSampleEx oldSample)
				{
					irOldData = oldSample;
				}
				#endregion

				#region Main Variables Definition
				//UpdateMode
				time = DateTime.Now.Ticks;
				// Each gate is true when the ticks elapsed since that gate's last recorded end
				// time reach its interval. Ticks are 100 ns, so an interval of 1,000,000 ticks
				// would allow one gated run per 100 ms. The end times are stamped at the bottom of
				// the method, only for gates that ran.
				run1FPS = ((time - endTime1FPS) >= fps1);
				run5FPS = ((time - endTime5FPS) >= fps5);
				run10FPS = ((time - endTime10FPS) >= fps10);
				runEvery5Sec = ((time - endTime5Sec) >= every5sec);
				
				// Later loops index this array by car index (irOPDrivers[carIdx]), so they rely on
				// position i holding the driver whose CarIdx is i.
				iRacingSDK.SessionData._DriverInfo._Drivers[] irOPDrivers = irData.SessionData.DriverInfo.CompetingDrivers;

				//List of all drivers
				opponents = data.NewData.Opponents;
				// The previous frame's opponent list is used for the count-change test and for pit
				// entry and exit detection, matched to the new list by list position.
				opponentsOld = data.OldData.Opponents;

				// Opponents in the player's class. Its count bounds the class leaderboard, the SOF
				// calculation and the in-class ahead and behind checks.
				opponentsClass = data.NewData.OpponentsPlayerClass;

				//Drivers around
				opponentsAhead = data.NewData.OpponentsAheadOnTrack;
				// Cars nearest ahead and behind on track as the host orders them. The relative
				// sections map their car numbers to car indices and use at most five of each.
				opponentsBehind = data.NewData.OpponentsBehindOnTrack;

				opponentsAheadInClass = data.NewData.OpponentsAheadOnTrackPlayerClass;
				opponentsBehindInClass = data.NewData.OpponentsBehindOnTrackPlayerClass;

				//Conditions
				opponentsCountChanged = (data.NewData.Opponents.Count != data.OldData.Opponents.Count);
				// A new session number triggers OnSessionChange. A changed InfoUpdate counter
				// means the session string was re-sent, which re-runs driver collection and the
				// SOF calculation.
				sessionChanged = irData.Telemetry.SessionNum != irOldData.Telemetry.SessionNum;
				sessionStringUpdated = irData.SessionData.InfoUpdate != irOldData.SessionData.InfoUpdate;
				// The previous race flag is captured before isRace is overwritten, so the
				// session-change test below can detect a switch between race and non-race
				// sessions.
				isRaceOld = isRace;
				isRace = (data.NewData.SessionTypeName == "Race");
				// TryGetValue leaves the object null when the key is missing, and
				// Convert.ToInt32(null) is 0, so an absent SessionState reads as 0 and disables
				// live positions.
				irData.Telemetry.TryGetValue("SessionState", out object SessionStateObj);
				sessionState = Convert.ToInt32(SessionStateObj);
				// Live positions are used only in races while the session state is 2, 3 or 4.
				// Outside that range, positions come from the host's opponent data.
				useLivePosition = isRace && sessionState > 1 && sessionState < 5;
				irData.Telemetry.TryGetValue("EnterExitReset", out object EnterExitResetObj);
				// EnterExitReset gates several sections: a value of 1 blocks pit-point learning
				// and refuel target updates, 2 is required for sector validity, and any value
				// above 0 enables the temperature deltas.
				enterExitReset = Convert.ToInt32(EnterExitResetObj);
				#endregion



				#region OnSessionChange
				Stopwatch_Start(4);
				// Slot 4 started above covers everything from here through the hybrid section.
				// OnSessionChange runs on a new session number or when the race flag flips.
				if (sessionChanged || (isRace != isRaceOld))
				{
					OnSessionChange(pluginManager);
				}
				#endregion

				#region SpecificSettings
				Stopwatch_Start(5);
				// The list of enabled dash pages is rebuilt only when updatePageList is set. It is
				// cleared and refilled in order 1 to 10, so it stays ascending with no duplicates.
				if (updatePageList)
				{
					enabledPages.Clear();
					if (Settings.USDFIPageEnabled1)
					{
						enabledPages.Add(1);
					}
					if (Settings.USDFIPageEnabled2)
					{
						enabledPages.Add(2);
					}
					if (Settings.USDFIPageEnabled3)
					{
						enabledPages.Add(3);
					}
					if (Settings.USDFIPageEnabled4)
					{
						enabledPages.Add(4);
					}
					if (Settings.USDFIPageEnabled5)
					{
						enabledPages.Add(5);
					}
					if (Settings.USDFIPageEnabled6)
					{
						enabledPages.Add(6);
					}
					if (Settings.USDFIPageEnabled7)
					{
						enabledPages.Add(7);
					}
					if (Settings.USDFIPageEnabled8)
					{
						enabledPages.Add(8);
					}
					if (Settings.USDFIPageEnabled9)
					{
						enabledPages.Add(9);
					}
					if (Settings.USDFIPageEnabled10)
					{
						enabledPages.Add(10);
					}
					updatePageList = false;
				}

				// currentPage() is called only when at least one page is enabled. With none
				// enabled, the dash is pinned to page 1.
				if (enabledPages.Count > 0)
				{
					pluginManager.SetPropertyValue("USDFIDashCurrentPage", this.GetType(), currentPage());
				}
				else
				{
					pluginManager.SetPropertyValue("USDFIDashCurrentPage", this.GetType(), 1);
				}

				// Both page buttons are cleared after the page has been computed, so a value set
				// true is seen by at most one computation here.
				nextPageButton = false;
				previousPageButton = false;
				Stopwatch_Stop(5);
				Stopwatch_Start(6);

				//Hard mapping of buttons
				leaderboardClassToggleButton = Convert.ToBoolean(pluginManager.GetPropertyValue("InputStatus.GraphicalDashPlugin.LeaderboardClassToggle")) || Convert.ToBoolean(pluginManager.GetPropertyValue("InputStatus." + Settings.IRacingOP_LeaderboardToggleClassFocusButton.Name));
				// Each leaderboard button state is the OR of the dash's own input and the
				// user-mapped input. An unmapped or missing input reads null, which
				// Convert.ToBoolean turns into false.
				leaderboardPositionToggleButton = Convert.ToBoolean(pluginManager.GetPropertyValue("InputStatus.GraphicalDashPlugin.LeaderboardPositionToggle")) || Convert.ToBoolean(pluginManager.GetPropertyValue("InputStatus." + Settings.IRacingOP_LeaderboardTogglePositionFocusButton.Name));
				leaderboardClassToggleButtonRelative = Convert.ToBoolean(pluginManager.GetPropertyValue("InputStatus.GraphicalDashPlugin.LeaderboardClassToggleRelative")) || Convert.ToBoolean(pluginManager.GetPropertyValue("InputStatus." + Settings.IRacingOP_LeaderboardToggleClassFocusButtonRelative.Name));
				USDFITopDisplayToggleButton = Convert.ToBoolean(pluginManager.GetPropertyValue("InputStatus.GraphicalDashPlugin.USDFI LEDs/RPM Toggle Button"));

				#region Leaderboard Toggle cofiguration
				// The default-state settings collapse to 0 or 1 and decide whether each
				// ControlToggle result is used as is or negated.
				int IRacingOP_LeaderboardDefaultClass = Settings.IRacingOP_LeaderboardDefaultClass_0 ? 0 : 1;
				int IRacingOP_LeaderboardDefaultPositionFocus = Settings.IRacingOP_LeaderboardDefaultPositionFocus_0 ? 0 : 1;
				int IRacingOP_LeaderboardDefaultClassRelative = Settings.IRacingOP_LeaderboardDefaultClassRelative_0 ? 0 : 1;
				USDFIDashTopDisplayModeSetting = Settings.USDFIDashTopDisplayMode_1 ? 1 : 2;

				// ControlToggle is called with slots 0, 1, 3 and 2. For the three leaderboard
				// toggles the result is kept when the default is 0 and negated when it is 1. The
				// top display uses the opposite convention: it keeps the result when its setting
				// is 1.
				leaderboardClassToggle = IRacingOP_LeaderboardDefaultClass == 0 ? ControlToggle(leaderboardClassToggleButton, 0) : !ControlToggle(leaderboardClassToggleButton, 0);
				leaderboardPositionToggle = IRacingOP_LeaderboardDefaultPositionFocus == 0 ? ControlToggle(leaderboardPositionToggleButton, 1) : !ControlToggle(leaderboardPositionToggleButton, 1);
				leaderboardClassToggleRelative = IRacingOP_LeaderboardDefaultClassRelative == 0 ? ControlToggle(leaderboardClassToggleButtonRelative, 3) : !ControlToggle(leaderboardClassToggleButtonRelative, 3);
				USDFIDashTopDisplayMode = USDFIDashTopDisplayModeSetting == 1 ? ControlToggle(USDFITopDisplayToggleButton, 2) : !ControlToggle(USDFITopDisplayToggleButton, 2);

				// Change flags compare against the values saved at the end of the previous frame.
				leaderboardClassToggleChanged = (leaderboardClassToggle != leaderboardClassToggleOld);
				leaderboardPositionToggleChanged = (leaderboardPositionToggle != leaderboardPositionToggleOld);

				// pushSettingsGenericOnce forces all four toggle properties to be published on the
				// first pass regardless of change. After that, each is published only when its
				// value differs from the saved one.
				if (pushSettingsGenericOnce || leaderboardClassToggleChanged)
				{
					pluginManager.SetPropertyValue("LeaderboardClassToggle", this.GetType(), leaderboardClassToggle);
				}
				if (pushSettingsGenericOnce || leaderboardPositionToggleChanged)
				{
					pluginManager.SetPropertyValue("LeaderboardPositionToggle", this.GetType(), leaderboardPositionToggle);
				}
				if (pushSettingsGenericOnce || (leaderboardClassToggleRelative != leaderboardClassToggleRelativeOld))
				{
					pluginManager.SetPropertyValue("LeaderboardClassToggleRelative", this.GetType(), leaderboardClassToggleRelative);
				}
				if (pushSettingsGenericOnce || (USDFIDashTopDisplayMode != USDFIDashTopDisplayModeOld))
				{
					pluginManager.SetPropertyValue("USDFITopDisplayToggle", this.GetType(), USDFIDashTopDisplayMode);
				}
				// The old values are saved only after every comparison above, so each frame
				// compares against exactly the previous frame.
				leaderboardClassToggleOld = leaderboardClassToggle;
				leaderboardPositionToggleOld = leaderboardPositionToggle;
				leaderboardClassToggleRelativeOld = leaderboardClassToggleRelative;
				USDFIDashTopDisplayModeOld = USDFIDashTopDisplayMode;
				// Cleared here so the forced push happens once until something sets the flag
				// again.
				pushSettingsGenericOnce = false;
				#endregion
				Stopwatch_Stop(6);

				#region Refuel
				Stopwatch_Start(7);
				// Slot 7 times the refuel section. refuelToggle is true when the fill option reads
				// 1, or whenever no usable fuel estimate exists: before lap 2, when fuelToAdd is
				// null, or when it is zero or negative. fuelToAdd comes from the last 1-per-second
				// run.
				refuelEnabled = TelemetryInt("dpFuelFill");
				// A lifted comparison with a null fuelToAdd is false, which is why the HasValue
				// test is needed to cover null.
				refuelToggle = (refuelEnabled == 1 || (data.NewData.CurrentLap < 2 || !fuelToAdd.HasValue || (fuelToAdd <= 0)));

				// When Increased reports a rise of the mapped refuel button value under this key,
				// the pit fuel toggle action of this plugin is triggered.
				if (Increased("refuelButtonPress", pluginManager.GetPropertyValue("InputStatus." + Settings.Refuelbutton.Name), 1))
				{
					pluginManager.TriggerAction("IRacingExtraProperties.Pit_Toggle_Fuel(FuelCalc)");
				}
				Stopwatch_Stop(7);
				#endregion

				#region Flags
				Stopwatch_Start(8);
				// Slot 8 times the flags section. The whole flag set is kept as its string form
				// for the all-flags property.
				sessionFlagsData = Convert.ToString(irData.Telemetry.SessionFlags);

				irData.Telemetry.TryGetValue("SessionFlags", out object SessionFlagsObj);
				irOldData.Telemetry.TryGetValue("SessionFlags", out object SessionFlagsObjOld);
				// The per-flag booleans are copied from the host's SessionFlagsDetails properties
				// rather than decoded here.
				if (SessionFlagsObjOld != SessionFlagsObj)
				{
					pluginManager.SetPropertyValue("iRacing_Flags_AllActiveFlags", this.GetType(), sessionFlagsData);
					// Each (bool) cast unboxes the host value and so requires that property to
					// exist and hold a bool. A null value would throw.
					pluginManager.SetPropertyValue("iRacing_Flags_Checkered", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.Ischeckered"));
					pluginManager.SetPropertyValue("iRacing_Flags_White", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.Iswhite"));
					pluginManager.SetPropertyValue("iRacing_Flags_Green", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.Isgreen"));
					pluginManager.SetPropertyValue("iRacing_Flags_Yellow", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.Isyellow"));
					pluginManager.SetPropertyValue("iRacing_Flags_Red", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.Isred"));
					pluginManager.SetPropertyValue("iRacing_Flags_Blue", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.Isblue"));
					pluginManager.SetPropertyValue("iRacing_Flags_Debris", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.Isdebris"));
					pluginManager.SetPropertyValue("iRacing_Flags_Crossed", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.Iscrossed"));
					pluginManager.SetPropertyValue("iRacing_Flags_Yellowwaving", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.IsyellowWaving"));
					pluginManager.SetPropertyValue("iRacing_Flags_Onelaptogreen", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.IsoneLapToGreen"));
					pluginManager.SetPropertyValue("iRacing_Flags_Greenheld", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.IsgreenHeld"));
					pluginManager.SetPropertyValue("iRacing_Flags_Tentogo", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.IstenToGo"));
					pluginManager.SetPropertyValue("iRacing_Flags_Fivetogo", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.IsfiveToGo"));
					pluginManager.SetPropertyValue("iRacing_Flags_Randomwaving", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.IsrandomWaving"));
					pluginManager.SetPropertyValue("iRacing_Flags_Caution", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.Iscaution"));
					pluginManager.SetPropertyValue("iRacing_Flags_Cautionwaving", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.IscautionWaving"));
					pluginManager.SetPropertyValue("iRacing_Flags_Black", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.Isblack"));
					pluginManager.SetPropertyValue("iRacing_Flags_Disqualify", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.Isdisqualify"));
					pluginManager.SetPropertyValue("iRacing_Flags_Servicible", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.Isservicible"));
					pluginManager.SetPropertyValue("iRacing_Flags_Furled", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.Isfurled"));
					pluginManager.SetPropertyValue("iRacing_Flags_Repair", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.Isrepair"));
					pluginManager.SetPropertyValue("iRacing_Flags_Starthidden", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.IsstartHidden"));
					pluginManager.SetPropertyValue("iRacing_Flags_Startready", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.IsstartReady"));
					pluginManager.SetPropertyValue("iRacing_Flags_Startset", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.IsstartSet"));
					pluginManager.SetPropertyValue("iRacing_Flags_Startgo", this.GetType(), (bool)pluginManager.GetPropertyValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.IsstartGo"));
				}
				Stopwatch_Stop(8);
				#endregion

				#region Pit Distance
				Stopwatch_Start(9);

				// Slot 9 times the pit section. The gap to the pit box is the difference in lap
				// fraction times track length. It is allowed down to -100 (just past the box), and
				// below that it wraps by one lap. Example with length 5000: box 0.10 and car 0.90
				// gives -4000, wrapped to 1000. Car at 0.11 gives -50 and stays negative.
				driverPitTrkPct = irData.SessionData.DriverInfo.DriverPitTrkPct;
				TrackLength = data.NewData.TrackLength;
				myLapDistPct = irData.Telemetry.LapDistPct;

				if (((driverPitTrkPct - myLapDistPct) * TrackLength) > -100)
				{
					distanceToPitBox = ((driverPitTrkPct - myLapDistPct) * TrackLength);
				}
				else
				{
					distanceToPitBox = (((driverPitTrkPct - myLapDistPct) * TrackLength) + TrackLength);
				}

				trackName = data.NewData.TrackName;

				// The learned pit entry and exit points are loaded from the two JSON files once
				// per plugin lifetime. A missing file leaves that dictionary as initialised, and
				// the loaded flag is still set, so the files are not polled again.
				if (!loadedPitDistances)
				{
					if (File.Exists(pathPitEntryTrkPct))
					{
						string fileContentEntryPctJson = File.ReadAllText(pathPitEntryTrkPct);
						pitEntryTrkPct = JsonConvert.DeserializeObject<Dictionary<string, double>>(fileContentEntryPctJson);
					}
					if (File.Exists(pathPitExitTrkPct))
					{
						string fileContentExitPctJson = File.ReadAllText(pathPitExitTrkPct);
						pitExitTrkPct = JsonConvert.DeserializeObject<Dictionary<string, double>>(fileContentExitPctJson);
					}

					loadedPitDistances = true;
				}

				// The pit points are keyed by TrackName. For a track with no entry yet, the
				// distance is null and the code waits to learn one.
				if (!pitEntryTrkPct.ContainsKey(data.NewData.TrackName))
				{
					distanceToPitEntry = null;

					// Learning happens on the frame the car enters the pit lane (IsInPitLane 0 to
					// 1), outside replays, when EnterExitReset is not 1, and when speedkph from
					// the previous frame is above 1. This filters out resets that place the car in
					// the pits.
					if (!data.GameReplay && enterExitReset != 1 && (data.NewData.IsInPitLane != data.OldData.IsInPitLane) && data.NewData.IsInPitLane == 1 && speedkph > 1)
					{
						// Add cannot throw for a duplicate key here because the branch is entered
						// only when the key is absent. The whole dictionary is rewritten to disk
						// on each learned point.
						pitEntryTrkPct.Add(data.NewData.TrackName, myLapDistPct);
						string json = JsonConvert.SerializeObject(pitEntryTrkPct, Newtonsoft.Json.Formatting.Indented);
						System.IO.File.WriteAllText(pathPitEntryTrkPct, json);
					}
				}
				else
				{
					// The distance to the entry is measured forward around the lap. Example with
					// length 4000: entry 0.95 and car 0.20 gives 0.75 x 4000 = 3000. Car at 0.97
					// gives 4000 - 0.02 x 4000 = 3920. With the car exactly on the point, the else
					// branch returns a full lap.
					if ((pitEntryTrkPct[data.NewData.TrackName] - myLapDistPct) > 0)
					{
						distanceToPitEntry = (pitEntryTrkPct[data.NewData.TrackName] - myLapDistPct) * TrackLength;
					}
					else
					{
						distanceToPitEntry = TrackLength - (myLapDistPct - pitEntryTrkPct[data.NewData.TrackName]) * TrackLength;
					}
				}

				// The exit point uses the same learn-then-measure scheme, learned on the pit-lane
				// 1 to 0 transition.
				if (!pitExitTrkPct.ContainsKey(data.NewData.TrackName))
				{
					distanceToPitExit = null;

					if (!data.GameReplay && enterExitReset != 1 && (data.NewData.IsInPitLane != data.OldData.IsInPitLane) && data.NewData.IsInPitLane == 0 && speedkph > 1)
					{
						pitExitTrkPct.Add(data.NewData.TrackName, myLapDistPct);
						string json = JsonConvert.SerializeObject(pitExitTrkPct, Newtonsoft.Json.Formatting.Indented);
						System.IO.File.WriteAllText(pathPitExitTrkPct, json);
					}
				}
				else
				{
					if ((pitExitTrkPct[data.NewData.TrackName] - myLapDistPct) > 0)
					{
						distanceToPitExit = (pitExitTrkPct[data.NewData.TrackName] - myLapDistPct) * TrackLength;
					}
					else
					{
						distanceToPitExit = TrackLength - (myLapDistPct - pitExitTrkPct[data.NewData.TrackName]) * TrackLength;
					}
				}
				Stopwatch_Stop(9);
				#endregion

				#region Sectors
				Stopwatch_Start(10);
				// Slot 10 times the sector section. A requested reset clears the ten history
				// slots, every per-sector dictionary, the counters and the optimal lap, so the
				// next sector change starts a fresh record.
				if (resetSectorTimesDictionnaries)
				{
					for (int i = 0; i <= 9; i++)
					{
						previousSectorTime[i] = TimeSpan.Zero;
						previousSectorIndex[i] = 0;
						previousSectorBestTime[i] = TimeSpan.Zero;
						previousSectorDeltaToBestSector[i] = null;
					}
					sectorStarttime.Clear();
					sectorEndtime.Clear();
					sectorLastTime.Clear();
					sectorBestTime.Clear();
					sectorLastDelta.Clear();
					recordedSectorTimes = 0;
					timeOffset = 0;
					// Key 0 is reseeded after the clear. Index 0 is the state before any sector
					// start has been passed, and it is excluded from timing below.
					sectorLastTime[0] = TimeSpan.Zero;


					optimalLapTime = TimeSpan.Zero;
					resetSectorTimesDictionnaries = false;
				}

				// The previous sector index, frame time and lap fraction are shifted into their
				// old fields before the new values are read, so every comparison below spans
				// exactly one frame. Frame time is session time in milliseconds.
				var SectorLayout = irData.SessionData.SplitTimeInfo.Sectors;
				int SectorLayoutCount = SectorLayout.Length;
				sectorindexOld = sectorindexNew;
				oldframeTime = newframeTime;
				newframeTime = irData.Telemetry.SessionTime * 1000;
				oldMyLapDistPct = newMyLapDistPct;
				newMyLapDistPct = irData.Telemetry.LapDistPct;
				// Scans every sector start and keeps the last one the car has passed, as SectorNum
				// + 1, which makes the index 1-based. Before the first start point is passed,
				// passedSectorIndex keeps its previous value.
				for (int si = 0; si < SectorLayoutCount; si++)
				{
					if (newMyLapDistPct > SectorLayout[si].SectorStartPct)
					{
						passedSectorIndex = SectorLayout[si].SectorNum + 1;
					}
					sectorindexNew = Convert.ToInt32(passedSectorIndex);
				}

				// A sector boundary falls between two frames, so the crossing time is interpolated
				// back from the current frame. A lap-fraction drop below -0.5 means the
				// start/finish line was crossed, so one lap is added. Example: frames 16 ms apart,
				// old 0.29, new 0.31, sector start 0.30. The move is 0.02, the car is 0.01 past
				// the line, so timeOffset = 0.01 / 0.02 x 16 = 8 ms. Over the line, old 0.98 and
				// new 0.02 give a move of 0.04.
				if (sectorindexNew != sectorindexOld)
				{
					float lapPointsDelta = newMyLapDistPct - oldMyLapDistPct;
					float lapPointsDeltaModified = lapPointsDelta < -0.5 ? 1f + lapPointsDelta : lapPointsDelta;
					double timePointsDelta = newframeTime - oldframeTime;
					// The layout array is 0-based while the sector index is 1-based, hence the
					// minus one to reach the new sector's start.
					double distanceChekpointToLine = newMyLapDistPct - SectorLayout[sectorindexNew - 1].SectorStartPct;
					timeOffset = distanceChekpointToLine / lapPointsDeltaModified * timePointsDelta;
				}

				// By De Morgan this sets sectorValid false when the flags contain furled, when the
				// incident count changed, or when EnterExitReset is not 2. The incident counts are
				// still the previous frame's here, because they are refreshed in the best-lap
				// section.
				if (!(!Convert.ToString(irData.Telemetry.SessionFlags).Contains("furled") && myIncidentCount == myOldIncidentCount) || enterExitReset != 2)
				{
					sectorValid = false;
				}



				if (sectorindexNew != sectorindexOld)
				{
					// The end of the old sector is also the start of the new one, so consecutive
					// sectors meet with no gap and no overlap. The first change only starts
					// tracking, so no start is recorded for it.
					sectorEndtime[sectorindexOld] = (newframeTime - timeOffset);
					// Only after the first sector change does an end also seed the next start. The
					// first crossing after a reset or load is therefore never timed.
					if (startTracking)
					{
						sectorStarttime[sectorindexNew] = sectorEndtime[sectorindexOld];
					}

					// History shifts from slot 9 down to 1 so each value is copied before it is
					// overwritten. Slot 9's old entry is dropped and slot 0 is refilled below. If
					// slot 0 is not refilled, it keeps the entry just copied into slot 1.
					for (int p = 9; p >= 1; p--)
					{
						previousSectorTime[p] = previousSectorTime[p - 1];
						previousSectorIndex[p] = previousSectorIndex[p - 1];
						previousSectorDeltaToBestSector[p] = previousSectorDeltaToBestSector[p - 1];
					}

					// A time is recorded only when this sector has a start and the index is not 0.
					// Example: start 10000 ms and end 42500.5 ms give 32500 ms, or 32.5 s. An
					// invalid sector is stored as zero.
					if (sectorStarttime.ContainsKey(sectorindexOld) && sectorindexOld != 0)
					{
						previousSectorIndex[0] = sectorindexOld;
						sectorLastTime[sectorindexOld] = sectorValid ? TimeSpan.FromMilliseconds(sectorEndtime[sectorindexOld] - sectorStarttime[sectorindexOld] - 0.5) : TimeSpan.Zero;

						// With a stored best, the delta is last minus best, zeroed when the lap is
						// invalid or the best is still zero. Example: best 32.5 and last 32.1 give
						// -0.4 s, and the best becomes 32.1.
						if (sectorBestTime.ContainsKey(sectorindexOld))
						{
							previousSectorTime[0] = sectorLastTime[sectorindexOld];
							previousSectorDeltaToBestSector[0] = sectorValid && (sectorBestTime[sectorindexOld].TotalMilliseconds != 0) ? TimeSpan.FromMilliseconds(sectorLastTime[sectorindexOld].TotalMilliseconds - sectorBestTime[sectorindexOld].TotalMilliseconds)  : TimeSpan.Zero;
							sectorLastDelta[sectorindexOld] = previousSectorDeltaToBestSector[0];
							if (sectorValid)
							{
								// A zero best is treated as empty, so the first valid time
								// replaces it even if it is slower.
								sectorBestTime[sectorindexOld] = (sectorBestTime[sectorindexOld].TotalMilliseconds == 0) || (sectorLastTime[sectorindexOld].TotalMilliseconds < sectorBestTime[sectorindexOld].TotalMilliseconds) ? sectorLastTime[sectorindexOld] : sectorBestTime[sectorindexOld];
							}
							previousSectorBestTime[0] = sectorBestTime[sectorindexOld];
						}
						else
						{
							// The first completion of a sector seeds its best with whatever was
							// recorded, zero if invalid. The rule above then lets the next valid
							// time take over.
							previousSectorBestTime[0] = sectorLastTime[sectorindexOld];
							sectorBestTime[sectorindexOld] = sectorLastTime[sectorindexOld];
							previousSectorDeltaToBestSector[0] = TimeSpan.Zero;
						}
						// This covers both branches so slot 0 always holds this completion's time.
						previousSectorTime[0] = sectorLastTime[sectorindexOld];
						// The best for the sector just entered is published with the index, or
						// zero if it has never been completed.
						if (sectorBestTime.ContainsKey(sectorindexNew))
						{
							currentSectorBestTime = sectorBestTime[sectorindexNew];
						}
						else
						{
							currentSectorBestTime = TimeSpan.Zero;
						}

						// Counts completed timed sectors since the last reset.
						recordedSectorTimes++;
					}
					else
					{
						sectorLastTime[sectorindexOld] = TimeSpan.Zero;
					}

					// Older slots re-read their sector's current best, since it may have improved
					// since they were shifted. Slots whose index is 0 are left unchanged.
					for (int p = 9; p >= 1; p--)
					{
						if (previousSectorIndex[p] != 0)
						{
							if (sectorBestTime.ContainsKey(previousSectorIndex[p]))
							{
								previousSectorBestTime[p] = sectorBestTime[previousSectorIndex[p]];
							}
							else
							{
								previousSectorBestTime[p] = TimeSpan.Zero;
							}
						}

					}

					// Everything below is published only on a sector change frame, not every
					// frame.
					pluginManager.SetPropertyValue("CurrentSector_Index", this.GetType(), sectorindexNew);
					pluginManager.SetPropertyValue("CurrentSector_BestTime", this.GetType(), currentSectorBestTime);
					if (data.NewData.CurrentLap > 1)
					{
						// The optimal lap is the sum of every stored sector best, recomputed only
						// from lap 2 on. Example: bests of 30.1, 40.2 and 29.7 s give 100.0 s. A
						// sector whose best is still zero adds nothing.
						optimalLapTime = sectorBestTime.Values.Aggregate(new TimeSpan(0), (p, v) => p.Add(v));
					}
					pluginManager.SetPropertyValue("OptimalLapTime", this.GetType(), optimalLapTime);
					// Per-sector properties are named with a two-digit index, so sector 3 becomes
					// Sector_03_LastTime.
					if (sectorindexOld > 0)
					{
						pluginManager.AddProperty("Sector_" + String.Format("{0:00}", sectorindexOld) + "_LastTime", this.GetType(), sectorLastTime[sectorindexOld]);
						pluginManager.AddProperty("Sector_" + String.Format("{0:00}", sectorindexOld) + "_BestTime", this.GetType(), previousSectorBestTime[0]);
						pluginManager.AddProperty("Sector_" + String.Format("{0:00}", sectorindexOld) + "_DeltaLastToBest", this.GetType(), previousSectorDeltaToBestSector[0]);
					}

					// Slots 9 to 1 are published here and slot 0 separately below, each with its
					// index, time, best and delta.
					for (int p = 9; p >= 1; p--)
					{
						pluginManager.SetPropertyValue("PreviousSector_" + String.Format("{0:00}", p) + "_Time", this.GetType(), previousSectorTime[p]);
						pluginManager.SetPropertyValue("PreviousSector_" + String.Format("{0:00}", p) + "_Index", this.GetType(), previousSectorIndex[p]);
						pluginManager.SetPropertyValue("PreviousSector_" + String.Format("{0:00}", p) + "_BestTime", this.GetType(), previousSectorBestTime[p]);
						pluginManager.SetPropertyValue("PreviousSector_" + String.Format("{0:00}", p) + "_DeltaToBest", this.GetType(), previousSectorDeltaToBestSector[p]);
					}

					pluginManager.SetPropertyValue("PreviousSector_00_Index", this.GetType(), previousSectorIndex[0]);
					pluginManager.SetPropertyValue("PreviousSector_00_Time", this.GetType(), previousSectorTime[0]);
					pluginManager.SetPropertyValue("PreviousSector_00_BestTime", this.GetType(), previousSectorBestTime[0]);
					pluginManager.SetPropertyValue("PreviousSector_00_DeltaToBest", this.GetType(), previousSectorDeltaToBestSector[0]);
					pluginManager.SetPropertyValue("RecordedSectorTimes", this.GetType(), recordedSectorTimes);

				}
				

				// Validity is re-armed for the sector just entered, after the finished sector was
				// judged. A furl or incident on the crossing frame therefore still voids the
				// completed sector, not the new one.
				if (sectorindexNew != sectorindexOld && startTracking)
				{
					sectorValid = true;
				}

				// The first sector change only starts tracking. After that, the live sector time
				// is the current frame time minus the recorded start of the current sector.
				if (sectorindexNew != sectorindexOld && !startTracking)
				{
					startTracking = true;
					currentSectorTime = TimeSpan.Zero;
				}
				else if (sectorStarttime.ContainsKey(sectorindexNew))
				{

					currentSectorTime = TimeSpan.FromMilliseconds(newframeTime - sectorStarttime[sectorindexNew]);
				}
				Stopwatch_Stop(10);
				#endregion

				#region Stint Timer
				// A change of the player's track surface value from 1 to 2 closes a stint. The ten
				// previous-stint slots shift down, and slot 0 receives the elapsed stint time, the
				// lap count and the average.
				if (Convert.ToInt32(irData.Telemetry.CarIdxTrackSurface[myCarIdx]) == 2 && Convert.ToInt32(irOldData.Telemetry.CarIdxTrackSurface[myCarIdx]) == 1)
				{
					for (int p = 9; p >= 1; p--)
					{
						previousStintDuration[p] = previousStintDuration[p - 1];
						previousStintLaps[p] = previousStintLaps[p - 1];
						previousStintLapTimeAverage[p] = previousStintLapTimeAverage[p - 1];
						pluginManager.AddProperty("Stint_Previous_" + String.Format("{0:00}", p) + "_Duration", this.GetType(), previousStintDuration[p]);
						pluginManager.AddProperty("Stint_Previous_" + String.Format("{0:00}", p) + "_TimedLaps", this.GetType(), previousStintLaps[p]);
						pluginManager.AddProperty("Stint_Previous_" + String.Format("{0:00}", p) + "_LapTimeAverage", this.GetType(), previousStintLapTimeAverage[p]);
					}
					// The pit box timer stops when the stint closes, freezing the last stop
					// duration that was published while the surface was 1.
					timeInPitBox.Stop();
					previousStintDuration[0] = currentStintDuration.Elapsed;
					pluginManager.SetPropertyValue("Stint_Previous_00_Duration", this.GetType(), previousStintDuration[0]);
					currentStintDuration.Restart();
					previousStintLaps[0] = currentStintLaps.Count;
					pluginManager.SetPropertyValue("Stint_Previous_00_TimedLaps", this.GetType(), previousStintLaps[0]);
					// The average is taken over the stint's timed laps in seconds, zero for a
					// stint with none. Example: 90.2 and 90.8 give 90.5 s.
					previousStintLapTimeAverage[0] = currentStintLaps.Count > 0 ? TimeSpan.FromSeconds(currentStintLaps.Average()) : TimeSpan.Zero;
					pluginManager.SetPropertyValue("Stint_Previous_00_LapTimeAverage", this.GetType(), previousStintLapTimeAverage[0]);
					currentStintLaps.Clear();
					pluginManager.SetPropertyValue("Stint_Current_TimedLaps", this.GetType(), currentStintLaps.Count);
					pluginManager.SetPropertyValue("Stint_Current_LapTimeAverage", this.GetType(), TimeSpan.Zero);

				}
				// Arriving at surface value 1 from any other value pauses the stint clock.
				// Arriving from a value above 1 restarts the pit box timer. The stop duration is
				// republished every frame while the value stays 1.
				if (Convert.ToInt32(irData.Telemetry.CarIdxTrackSurface[myCarIdx]) == 1 && Convert.ToInt32(irOldData.Telemetry.CarIdxTrackSurface[myCarIdx]) != 1)
				{
					currentStintDuration.Stop();
				}
				if (Convert.ToInt32(irData.Telemetry.CarIdxTrackSurface[myCarIdx]) == 1 && Convert.ToInt32(irOldData.Telemetry.CarIdxTrackSurface[myCarIdx]) > 1)
				{
					timeInPitBox.Restart();
				}
				if (Convert.ToInt32(irData.Telemetry.CarIdxTrackSurface[myCarIdx]) == 1)
				{
					pluginManager.SetPropertyValue("iRacing_Player_LastPitStopDuration", this.GetType(), TimeSpan.FromSeconds(timeInPitBox.Elapsed.TotalSeconds));
				}

				// Any frame in the pit invalidates the lap in progress for the stint average.
				if (data.NewData.IsInPit == 1)
				{
					stintLapValid = false;
				}

				// A rise in the lap counter starts a 3-second wait. LastLapTime is read when that
				// wait ends, not on the frame the counter rises.
				if (data.NewData.CurrentLap > data.OldData.CurrentLap)
				{
					lapChanged = true;
					lapChangedStopwatch.Start();
				}
				// After the wait, the lap is added only if it stayed out of the pit and has a
				// positive time. Validity is then re-armed for the next lap and the stopwatch
				// reset.
				if (lapChanged && lapChangedStopwatch.ElapsedMilliseconds > 3000)
				{
					if (stintLapValid && data.NewData.LastLapTime.TotalSeconds > 0)
					{
						currentStintLaps.Add(data.NewData.LastLapTime.TotalSeconds);
					}
					stintLapValid = true;
					pluginManager.SetPropertyValue("Stint_Current_TimedLaps", this.GetType(), currentStintLaps.Count);
					pluginManager.SetPropertyValue("Stint_Current_LapTimeAverage", this.GetType(), currentStintLaps.Count > 0 ? TimeSpan.FromSeconds(currentStintLaps.Average()) : TimeSpan.Zero);
					lapChanged = false;
					lapChangedStopwatch.Reset();
				}
				#endregion

				#region 0 to 100kph and 60mph Time
				Stopwatch_Start(11);

				// Slot 11 times this section. Speeds are rounded to whole units. speedkph is also
				// read earlier in the frame by pit-point learning, which therefore sees the
				// previous frame's value.
				speedkph = Math.Round(Convert.ToDouble(pluginManager.GetPropertyValue("DataCorePlugin.GameData.SpeedKmh")));
				speedmph = Math.Round(Convert.ToDouble(pluginManager.GetPropertyValue("DataCorePlugin.GameData.Speedmph")));

				// The same 1000 sentinel as in the pit-speed section seeds all three timestamps on
				// the first pass.
				if (time0 == 1000)
				{
					time0 = DateTime.Now.Ticks;
					time60 = DateTime.Now.Ticks;
					time100 = DateTime.Now.Ticks;
					time0To100 = 0;
				}

				// While stationary, the start stamp moves to the present and both timers are
				// armed. The run starts from the last frame at zero.
				if (speedkph == 0)
				{
					time0 = DateTime.Now.Ticks;
					hasStopped100 = true;
					hasStopped60 = true;
				}
				// While moving below each target, the end stamp is refreshed every frame, so it
				// holds the last frame under the target speed.
				if (speedkph > 0 && speedkph < 100)
				{
					time100 = DateTime.Now.Ticks;
				}
				if (speedmph > 0 && speedmph < 60)
				{
					time60 = DateTime.Now.Ticks;
				}
				// The first frame above the target while armed records the end-minus-start ticks
				// as seconds and disarms until the next stop.
				if (speedkph > 100 && hasStopped100 == true)
				{
					time0To100 = Math.Round((time100 - time0) / TimeSpan.TicksPerSecond, 3);
					hasStopped100 = false;
				}
				if (speedmph > 60 && hasStopped60 == true)
				{
					time0To60 = Math.Round((time60 - time0) / TimeSpan.TicksPerSecond, 3);
					hasStopped60 = false;
				}
				// Results are published only when they change and are clamped to zero or more.
				if (time0To100 != time0To100Old)
				{
					pluginManager.SetPropertyValue("iRacing_Last0to100KphTime", this.GetType(), Math.Max(0, time0To100));
				}
				if (time0To60 != time0To60Old)
				{
					pluginManager.SetPropertyValue("iRacing_Last0to60MphTime", this.GetType(), Math.Max(0, time0To60));
				}
				time0To100Old = time0To100;
				time0To60Old = time0To60;
				Stopwatch_Stop(11);
				#endregion

				#region 0 to PitLaneSpeedlimit Time
				Stopwatch_Start(12);
				// Slot 12 times this section. The pit speed limit string is split at the first
				// space and its leading token parsed, and the threshold is set 2 below it. A first
				// token of 72.00 gives a threshold of 70, compared with speedkph.
				pitspeedlimitRaw = irData.SessionData.WeekendInfo.TrackPitSpeedLimit.Split(' ')[0];
				pitspeedlimit = Math.Round(Convert.ToDouble(pitspeedlimitRaw), 2) - 2;

				// 1000 is the sentinel for "not yet initialised", so the pit timestamps are
				// seeded on the first pass.
				if (time0Pit == 1000)
				{
					time0Pit = DateTime.Now.Ticks;
					timePitSpeed = DateTime.Now.Ticks;
					time0ToPitSpeed = 0;
				}

				// The zero-to-pit-speed timer uses the same stop, refresh-below and capture-above
				// sequence as the 0 to 100 timer.
				if (speedkph == 0)
				{
					time0Pit = DateTime.Now.Ticks;
					hasStoppedPit = true;
				}
				if (speedkph > 0 && speedkph < pitspeedlimit)
				{
					timePitSpeed = DateTime.Now.Ticks;
				}
				if (speedkph > pitspeedlimit && hasStoppedPit == true)
				{
					time0ToPitSpeed = Math.Round((timePitSpeed - time0Pit) / TimeSpan.TicksPerSecond, 3);
					hasStoppedPit = false;
				}
				if (time0ToPitSpeed != time0ToPitSpeedOld)
				{
					pluginManager.SetPropertyValue("iRacing_Last0toPitSpeedTime", this.GetType(), Math.Max(0, time0ToPitSpeed));

				}
				time0ToPitSpeedOld = time0ToPitSpeed;
				Stopwatch_Stop(12);

				#endregion

				#region PlayerBestLap

				Stopwatch_Start(13);
				// Slot 13 times the clean-lap section. The lap in progress becomes unclean on a
				// furled flag or any change in team incident count between frames.
				myLastLap = data.NewData.LastLapTime;
				myOldLastLap = data.OldData.LastLapTime;
				irData.Telemetry.TryGetValue("PlayerCarTeamIncidentCount", out object myIncidentCountObj);
				myIncidentCount = Convert.ToInt32(myIncidentCountObj);
				irOldData.Telemetry.TryGetValue("PlayerCarTeamIncidentCount", out object myOldIncidentCountObj);
				myOldIncidentCount = Convert.ToInt32(myOldIncidentCountObj);

				if (Convert.ToString(irData.Telemetry.SessionFlags).Contains("furled") || myIncidentCount != myOldIncidentCount)
				{
					lapValid = false;
				}
				// The clean-lap property is published only when the value flips.
				if (lapValid != lapValidOld)
				{
					pluginManager.SetPropertyValue("iRacing_Player_CurrentLapIsClean", this.GetType(), lapValid);
				}
				lapValidOld = lapValid;
				// LastLapTime changes once per completed lap. The finished lap may set the best
				// clean lap only if it is non-zero, was clean, and beats the stored best or none
				// is stored. Validity then re-arms for the new lap.
				if (myLastLap != myOldLastLap)
				{
					if (myLastLap.TotalSeconds != 0 && (lapValid && (myLastLap < myBestCleanLap || myBestCleanLap.TotalSeconds == 0)))
					{
						myBestCleanLap = myLastLap;
					}
					lapValid = true;
					pluginManager.SetPropertyValue("iRacing_Player_SessionBestCleanLapTime", this.GetType(), myBestCleanLap);
				}
				Stopwatch_Stop(13);
				#endregion

				#region Values for compute
				Stopwatch_Start(14);
				// Slot 14 times this section. myCarIdx is assigned in driver collection further
				// down, so on the first frames this reads the car at the field's initial index.
				myEstTime = irData.Telemetry.CarIdxEstTime[myCarIdx];
				
				// myPosition and myPositionInClass were set by the last 1-per-second run. The
				// change flags suppress gap colours while positions are changing.
				myPositionChanged = Changed("myPositionChanged", myPosition, gapColorDelay);
				myPositionInClassChanged = Changed("myPositionInClassChanged", myPositionInClass, gapColorDelay);
				Stopwatch_Stop(14);

				#endregion

				#region DriverAheadBehind Variables
				Stopwatch_Start(15);

				// Slot 15 times this section. Both two-slot arrays are zeroed first, so with fewer
				// than two cars ahead or behind the unused slots read 0.
				for (int i = 0; i < 2; i++)
				{
					driverAhead_Distance[i] = 0;
					driverBehind_Distance[i] = 0;
				}

				for (var i = 0; i < opponentsAhead.Count() && i < 2; i++)
				{
					driverAhead_Distance[i] = opponentsAhead[i].RelativeDistanceToPlayer;
				}

				for (var i = 0; i < opponentsBehind.Count() && i < 2; i++)
				{
					driverBehind_Distance[i] = opponentsBehind[i].RelativeDistanceToPlayer;
				}
				Stopwatch_Stop(15);
				#endregion

				#region SessionInfo
				// Session facts are republished only when the session string is re-sent. The
				// sessions array is indexed by the current session number.
				if (irData.SessionData.InfoUpdate != irOldData.SessionData.InfoUpdate)
				{
					int mySessionNumber = irData.Telemetry.SessionNum;
					iRacingSDK.SessionData._SessionInfo._Sessions iRacingCurrentSession = irData.SessionData.SessionInfo.Sessions[mySessionNumber];
					pluginManager.SetPropertyValue("iRacing_CurrentSession_IsLimitedSessionLaps", this.GetType(), iRacingCurrentSession.IsLimitedSessionLaps);
					pluginManager.SetPropertyValue("iRacing_CurrentSession_IsLimitedTime", this.GetType(), iRacingCurrentSession.IsLimitedTime);
					pluginManager.SetPropertyValue("iRacing_CurrentSession_ResultsNumLeadChanges", this.GetType(), iRacingCurrentSession.ResultsNumLeadChanges);
					pluginManager.SetPropertyValue("iRacing_CurrentSession_ResultsNumCautionFlags", this.GetType(), iRacingCurrentSession.ResultsNumCautionFlags);
					pluginManager.SetPropertyValue("iRacing_CurrentSession_ResultsNumCautionLaps", this.GetType(), iRacingCurrentSession.ResultsNumCautionLaps);
					pluginManager.SetPropertyValue("iRacing_CurrentSession_SessionTrackRubberState", this.GetType(), iRacingCurrentSession.SessionTrackRubberState);
				}
				#endregion

				#region Hybrid SoC et % déploiement
				irData.Telemetry.TryGetValue("EnergyERSBatteryPct", out object energyERSBatteryPctObj);
				energyERSBatteryPct = Convert.ToDouble(energyERSBatteryPctObj);
				irData.Telemetry.TryGetValue("EnergyMGU_KLapDeployPct", out object energyMGU_KLapDeployPctObj);
				energyMGU_KLapDeployPct = Convert.ToDouble(energyMGU_KLapDeployPctObj);
				irData.Telemetry.TryGetValue("EnergyBatteryToMGU_KLap", out object energyBatteryToMGU_KLapObj);
				energyBatteryToMGU_KLap = Convert.ToDouble(energyBatteryToMGU_KLapObj);
				HYSSoc = energyERSBatteryPct * 100;
				// For the one named car model the deploy figure is the battery-to-MGU-K energy
				// divided by 40000. All others use the per-lap deploy fraction as a percentage.
				HYSLapDeploy = data.NewData.CarModel == "Mclaren MP4-30" ? energyBatteryToMGU_KLap / 40000 : energyMGU_KLapDeployPct * 100;

				// A lap fraction under 0.02 now and over 0.98 last frame marks a line crossing,
				// when the per-lap hybrid values are stored.
				if (myLapDistPct < 0.02 && irOldData.Telemetry.LapDistPct > 0.98)
				{
					// This uses the PluginManager property that the host set, not the pluginManager
					// parameter.
					PluginManager.SetPropertyValue("Hybrid_LastLap_SoC", this.GetType(), HYSSoc);
					PluginManager.SetPropertyValue("Hybrid_LastLap_Deploy", this.GetType(), HYSLapDeploy);
				}
				#endregion


				// Ends slot 4, which spans every per-frame section since OnSessionChange.
				Stopwatch_Stop(4);
				#endregion
				#region 10FPS

				// The 10-per-second block, timed by slot 16.
				if (run10FPS)
				{
					Stopwatch_Start(16);

					#region Driver Variables
					Stopwatch_Start(17);
					// The handbrake row is latched visible on the first input above 5 and is not
					// hidden again here.
					if (!handbrakeInputVisibility && data.NewData.Handbrake > 5)
					{
						handbrakeInputVisibility = true;
						pluginManager.SetPropertyValue("iRacing_HandbrakeInputVisible", this.GetType(), handbrakeInputVisibility);
					}
					Stopwatch_Stop(17);
					#endregion

					#region Class and overall
					Stopwatch_Start(18);

					// Slot 18 times this scan. A car counts as slow ahead when the player is out
					// of the pit lane and the car is connected, out of the pit lane, between 30
					// and 500 units ahead (-30 to -500), at 50 or less, and at least 50 slower
					// than the player. Example: the player at 180 and a car at 40, 200 ahead,
					// qualifies.
					for (int i = 0; i < opponents.Count; i++)
					{
						if (data.NewData.IsInPitLane == 0 && opponents[i].IsConnected && !opponents[i].IsCarInPitLane && opponents[i].RelativeDistanceToPlayer <= -30 && opponents[i].RelativeDistanceToPlayer >= -500 && opponents[i].Speed <= 50 && (opponents[i].Speed + 50) <= data.NewData.SpeedKmh)
						{
							slowCarAhead = true;
							// stoppedCarAhead is true when any qualifying car is stopped.
							stoppedCarAhead = stoppedCarAhead || opponents[i].Speed <= 5;
							// Keeps the nearest qualifying distance. The distances are negative,
							// so the largest is the nearest.
							slowCarAheadDistance = slowCarAheadDistance == null || opponents[i].RelativeDistanceToPlayer > slowCarAheadDistance ? opponents[i].RelativeDistanceToPlayer : slowCarAheadDistance;
						}
					}
					// Each boolean is published only on change.
					if (slowCarAhead != slowCarAheadOld)
					{
						pluginManager.SetPropertyValue("iRacing_SlowCarAhead", this.GetType(), slowCarAhead);
					}
					if (stoppedCarAhead != stoppedCarAheadOld)
					{
						pluginManager.SetPropertyValue("iRacing_StoppedCarAhead", this.GetType(), stoppedCarAhead);
					}
					// The distance is published while a slow car is present and once more on the
					// frame it clears, which sends the null.
					if (slowCarAhead || slowCarAhead != slowCarAheadOld)
					{
						pluginManager.SetPropertyValue("iRacing_SlowStoppedCarAheadDistance", this.GetType(), slowCarAheadDistance);
					}
					// The results are saved as old values and the working fields cleared, so each
					// scan starts from no slow car.
					slowCarAheadOld = slowCarAhead;
					stoppedCarAheadOld = stoppedCarAhead;
					slowCarAhead = false;
					stoppedCarAhead = false;
					slowCarAheadDistance = null;
					Stopwatch_Stop(18);

					#endregion

					#region Refuel reset
					Stopwatch_Start(19);
					// Slot 19 times this section. Fuel from pit service counts only when the fill
					// option reads non-zero. The target is capped at tank capacity and rounded to
					// 0.1: 20.3 in the tank plus 45 requested with a 60 tank gives 60. fuel was
					// set by the last 1-per-second run.
					refuelEnabled = TelemetryInt("dpFuelFill");
					fuelAddedPitsv = refuelEnabled == 0 ? 0 : irData.Telemetry.PitSvFuel;
					// With EnterExitReset at 1, the previous target is kept and republished.
					if (enterExitReset != 1)
					{
						fuelRefuelTarget = Math.Round(Math.Min(fuel + fuelAddedPitsv, data.NewData.MaxFuel), 1);
					}
					pluginManager.SetPropertyValue("iRacing_FuelRefuelTarget", this.GetType(), fuelRefuelTarget);

					Stopwatch_Stop(19);
					#endregion

					Stopwatch_Stop(16);

				}
				#endregion
				#region 5FPS
				if (run5FPS)
				{
					Stopwatch_Start(20);
					// Slot 20 times this section. Push-to-pass arrays are absent for cars without
					// the system, so a null result gives 0 and false. Otherwise the player's slot
					// is read by car index.
					irData.Telemetry.TryGetValue("CarIdxP2P_Count", out p2pCount);
					if (p2pCount == null)
					{
						myP2PCount = 0;
					}
					else
					{
						myP2PCount = ((int[])p2pCount)[myCarIdx];
					}

					irData.Telemetry.TryGetValue("CarIdxP2P_Status", out p2pStatus);
					if (p2pStatus == null)
					{
						myP2PStatus = false;
					}
					else
					{
						myP2PStatus = ((bool[])p2pStatus)[myCarIdx];
					}
					// Push-to-pass is reported allowed only in the Road category and outside Lone
					// Qualify sessions.
					if (irData.SessionData.WeekendInfo.Category == "Road" && data.NewData.SessionTypeName != "Lone Qualify")
					{
						PushToPassAllowed = true;
					}
					else
					{
						PushToPassAllowed = false;
					}


					Stopwatch_Stop(20);

				}

				#endregion
				#region 1FPS

				if (run1FPS)
				{
					Stopwatch_Start(21);

					#region PG Variables
					Stopwatch_Start(22);
					// The 1-per-second block, timed by slots 21 and 22. The pace car flag is read
					// only in races whose second competing-driver entry is not AI, and reported
					// false otherwise. The entry at index 1 must exist.
					if (isRace && irData.SessionData.DriverInfo.CompetingDrivers[1].CarIsAI == 0)
					{
						underPaceCar = irData.Telemetry.UnderPaceCar;
					}
					else
					{
						underPaceCar = false;
					}
					pluginManager.SetPropertyValue("iRacing_UnderPaceCar", this.GetType(), underPaceCar);
					Stopwatch_Stop(22);

					Stopwatch_Start(23);
					// Slot 23 times this check. The Spa flag is computed only for the three Spa
					// layout names. It is false only while the lap fraction lies between 0.85 and
					// 0.95.
					isTrackSpa = data.NewData.TrackName == "spa up" || data.NewData.TrackName == "spa combined" || data.NewData.TrackName == "spa low";
					if (isTrackSpa)
					{
						spaIsPastBlanchimont = (myLapDistPct < 0.85 || myLapDistPct > 0.95);
						pluginManager.SetPropertyValue("SpaIsPastBlanchimont", this.GetType(), spaIsPastBlanchimont);
					}
					Stopwatch_Stop(23);

					Stopwatch_Start(24);
					// Slot 24 times this read. The tracker plugin's "00:00:00" text means no
					// record, mapped to 0. A non-zero all-time best is required later for lap
					// differences to be computed.
					if (Convert.ToString(pluginManager.GetPropertyValue("PersistantTrackerPlugin.AllTimeBest")) == "00:00:00")
					{
						myAllTimeBest = 0;
					}
					else
					{
						myAllTimeBest = SimHub.Plugins.DataPlugins.PersistantTracker.PersistantTrackerPlugin.AllTimeBestRecord.LapTime.TotalSeconds;
					}

					Stopwatch_Stop(24);

					Stopwatch_Start(25);

					// Slot 25 times this section. Session start temperatures are captured once,
					// the first time EnterExitReset is above 0, and are not recaptured here.
					if (startTempsStored == false && enterExitReset > 0)
					{
						trackTempSessionStart = data.NewData.RoadTemperature;
						airTempSessionStart = data.NewData.AirTemperature;
						startTempsStored = true;
					}
					if (startTempsStored == true && enterExitReset > 0)
					{
						// The format has positive, negative and zero sections, so 2.34 gives
						// "+2.3", -0.5 gives "-0.5" and 0 gives "+0.0". On the capture frame the
						// delta is "+0.0".
						trackTempDelta = (data.NewData.RoadTemperature - trackTempSessionStart).ToString("+0.0;-0.0;+0.0");
						airTempDelta = (data.NewData.AirTemperature - airTempSessionStart).ToString("+0.0;-0.0;+0.0");
					}
					Stopwatch_Stop(25);
					#endregion

					#region Laps Remaining
					Stopwatch_Start(26);
					// Slot 26 times the fuel section. Missing telemetry reads as 0.
					irData.Telemetry.TryGetValue("SessionTimeRemain", out object sessionTimeRemainObj);
					sessionTimeRemain = Convert.ToInt32(sessionTimeRemainObj);
					irData.Telemetry.TryGetValue("SessionLapsRemainEx", out object sessionLapsRemainExObj);
					sessionLapsRemainEx = Convert.ToInt32(sessionLapsRemainExObj);

					fuelLitersPerLap = Convert.ToDouble(pluginManager.GetPropertyValue("DataCorePlugin.Computed.Fuel_LitersPerLap"));
					
					// The best lap drives the lap estimate. The last lap stands in until a best
					// exists, and if both are zero the timed branch below is skipped.
					myBestLapTimeSeconds = data.NewData.BestLapTime.TotalSeconds != 0 ? data.NewData.BestLapTime.TotalSeconds : data.NewData.LastLapTime.TotalSeconds;

					fuelMarginLapSessionLaps = Settings.FuelCalcMarginLapSessionLaps;
					fuelMarginTimeSessionLaps = Settings.FuelCalcMarginTimeSessionLaps;

					// 1 in litres, otherwise the US gallons-per-litre factor. The same value is
					// added to fuelToAdd as one litre of margin in either unit.
					fuelUnitFactor = data.NewData.FuelUnit == "Liters" ? 1 : 0.264172;

					fuel = data.NewData.Fuel;

					// A laps-remaining value above 20000 marks a session limited by time rather
					// than laps, unless the time remaining equals 604800.
					if (sessionLapsRemainEx > 20000 && sessionTimeRemain != 604800 && myBestLapTimeSeconds != 0)
					{
						// Laps remaining is time left over best lap, plus the fraction of the
						// current lap already driven, plus 0.5, rounded with ties to even.
						// Example: 1800 s left, 90 s best, 30 s into the lap gives 20 + 0.33 + 0.5
						// = 20.83, so 21. At session state 5 the previous value is kept.
						lapsRemaining = sessionState == 5 ? lapsRemaining : Math.Round(sessionTimeRemain / myBestLapTimeSeconds + (data.NewData.CurrentLapTime.TotalSeconds / myBestLapTimeSeconds) + 0.5, 0);
						totalLaps = Math.Round(data.NewData.CurrentLap + lapsRemaining, 2);
						// At session state 5 only the rest of the current lap is fuelled.
						// Otherwise the raw time-based lap count plus the timed margin is used.
						lapsRemainingFuelCalc = sessionState == 5 ? 1.0 - myLapDistPct : (sessionTimeRemain / myBestLapTimeSeconds + fuelMarginTimeSessionLaps);
					}
					else
					{
						// In lap sessions, whole laps behind the leader are taken off the total.
						// leaderboardLapDifference < 0 means the player is behind that car; the
						// lowest one is the leader's, which reduces the total.
						totalLaps = data.NewData.TotalLaps + ((leaderboardLapDifference.ContainsKey(myCarIdx) ? (int)Math.Truncate(Convert.ToDecimal(leaderboardLapDifference.Values.Min())) : 0));
						lapsRemaining = totalLaps - data.NewData.CurrentLap;
						// Example: 30 total laps, on lap 12, 0.4 into it, with a margin of 1 gives
						// 30 - 12 - 0.4 + 1 = 18.6 laps to fuel.
						lapsRemainingFuelCalc = totalLaps - data.NewData.CurrentLap - myLapDistPct + fuelMarginLapSessionLaps;
					}

					// Fuel needed is laps times average use minus fuel on board plus one litre.
					// Example: 18.6 x 2.5 - 20 + 1 = 27.5. A negative result means no stop is
					// needed.
					fuelToAdd = (lapsRemainingFuelCalc * fuelLitersPerLap) - fuel + fuelUnitFactor;

					fuelLitersLastLap = Convert.ToDouble(pluginManager.GetPropertyValue("DataCorePlugin.Computed.Fuel_LastLapConsumption"));

					// The worst lap consumption is tracked from lap 3 in races and lap 2
					// otherwise. It only grows here and feeds the pushing estimate.
					if (fuelLitersLastLap > fuelMaxLitersPerLap && ((isRace && data.NewData.CurrentLap > 2) || (!isRace && data.NewData.CurrentLap > 1)))
					{
						fuelMaxLitersPerLap = fuelLitersLastLap;
					}

					fuelToAddPushing = (lapsRemainingFuelCalc * fuelMaxLitersPerLap) - fuel + fuelUnitFactor;
					fuelToAddMode = Settings.FuelToAddMode_0 ? 0 : 1;
					// The chosen estimate is rounded to an integer with ties to even, capped at
					// tank size, converted by the unit factor, truncated and raised by 1. Example
					// in litres: 27.5 becomes 28, then 29.
					fuelToAddButtonValue = fuelToAddMode == 0 ? Math.Truncate(Math.Min(Convert.ToInt32(fuelToAdd), data.NewData.MaxFuel) / fuelUnitFactor) + 1 : Math.Truncate(Math.Min(Convert.ToInt32(fuelToAddPushing), data.NewData.MaxFuel) / fuelUnitFactor) + 1;
					fuelRemainingLaps = Convert.ToDouble(pluginManager.GetPropertyValue("DataCorePlugin.Computed.Fuel_RemainingLaps"));
					// Needing fuel gives the per-lap use that stretches the tank one lap further.
					// Otherwise it gives the use that reaches the finish. Both keep 1 unit in
					// reserve. Example: 20 on board and 7 laps of range gives 19 / 8 = 2.375.
					fuelPerLapTargetFuelAmount = fuelToAdd > 0 ? (fuel - 1) / (fuelRemainingLaps + 1) : (fuel - 1) / (lapsRemainingFuelCalc);
					fuelPerLapTargetType = fuelToAdd > 0 ? "Extra Lap" : "Finish";
					irData.Telemetry.TryGetValue("PitsOpen", out object PitsOpenObj);
					bool PitsOpen = Convert.ToBoolean(PitsOpenObj);

					// The window counts as open only when fuel is needed, the need fits in the
					// tank, and the PitsOpen telemetry reads true.
					PitWindowIsOpen = ((fuelToAdd > 0 && fuelToAdd + fuel < data.NewData.MaxFuel)) && PitsOpen;
					
					PitWindowIsOpenPushing = ((fuelToAddPushing > 0 && fuelToAddPushing + fuel < data.NewData.MaxFuel)) && PitsOpen;


					// Before lap 2, or with no estimate, the fuel properties show N/A and both
					// windows read closed.
					if (data.NewData.CurrentLap < 2 || !fuelToAdd.HasValue)
					{
						pluginManager.SetPropertyValue("iRacing_FuelToAdd", this.GetType(), "N/A");
						pluginManager.SetPropertyValue("iRacing_FuelToAddKg", this.GetType(), "N/A");
						pluginManager.SetPropertyValue("iRacing_FuelMaxFuelPerLap", this.GetType(), "N/A");
						pluginManager.SetPropertyValue("iRacing_FuelToAddPushing", this.GetType(), "N/A");
						pluginManager.SetPropertyValue("iRacing_FuelToAddPushingKg", this.GetType(), "N/A");
						pluginManager.SetPropertyValue("iRacing_FuelPerLapTargetFuelAmount", this.GetType(), "N/A");
						pluginManager.SetPropertyValue("iRacing_FuelPerLapTargetType", this.GetType(), "N/A");
						pluginManager.SetPropertyValue("iRacing_PitWindowIsOpen", this.GetType(), false);
						pluginManager.SetPropertyValue("iRacing_PitWindowIsOpenPushing", this.GetType(), false);
					}
					else
					{
						pluginManager.SetPropertyValue("iRacing_FuelToAdd", this.GetType(), fuelToAdd);
						pluginManager.SetPropertyValue("iRacing_FuelToAddKg", this.GetType(), (fuelToAdd / fuelUnitFactor) * irData.SessionData.DriverInfo.DriverCarFuelKgPerLtr);
						pluginManager.SetPropertyValue("iRacing_FuelMaxFuelPerLap", this.GetType(), (fuelMaxLitersPerLap));
						pluginManager.SetPropertyValue("iRacing_FuelToAddPushing", this.GetType(), (fuelToAddPushing));
						pluginManager.SetPropertyValue("iRacing_FuelToAddPushingKg", this.GetType(), (fuelToAddPushing / fuelUnitFactor) * irData.SessionData.DriverInfo.DriverCarFuelKgPerLtr);
						pluginManager.SetPropertyValue("iRacing_FuelPerLapTargetFuelAmount", this.GetType(), (fuelPerLapTargetFuelAmount));
						pluginManager.SetPropertyValue("iRacing_FuelPerLapTargetType", this.GetType(), (fuelPerLapTargetType));
						pluginManager.SetPropertyValue("iRacing_PitWindowIsOpen", this.GetType(), PitWindowIsOpen);
						pluginManager.SetPropertyValue("iRacing_PitWindowIsOpenPushing", this.GetType(), PitWindowIsOpenPushing);
					}
					// The per-lap target is overridden with N/A when there is no lap time or no
					// time remaining.
					if (myBestLapTimeSeconds == 0 || sessionTimeRemain == 0)
					{
						pluginManager.SetPropertyValue("iRacing_FuelPerLapTargetFuelAmount", this.GetType(), "N/A");
					}
					pluginManager.SetPropertyValue("iRacing_LapsRemaining", this.GetType(), (lapsRemaining));
					pluginManager.SetPropertyValue("iRacing_TotalLaps", this.GetType(), (totalLaps));
					Stopwatch_Stop(26);
					#endregion
					Stopwatch_Stop(21);

				}
				#endregion
				#region x5Sec

				if (runEvery5Sec)
				{
					Stopwatch_Start(27);

					#region Qualification Positions

					Stopwatch_Start(28);

					// Slot 27 covers this block and slot 28 the quali lookup. The search for a
					// qualifying session runs once per plugin lifetime, in races only. If several
					// session types contain "Quali", the last one wins.
					if (!searchForQualiSessionDone && qualiPositions.Count == 0 && isRace)
					{
						for (int i = 0; i < irData.SessionData.SessionInfo.Sessions.Length; i++)
						{
							if (irData.SessionData.SessionInfo.Sessions[i].SessionType.Contains("Quali"))
							{
								qualiSessionNum = i;
								qualiSessionNumFound = true;
							}
						}
						searchForQualiSessionDone = true;
					}

					// Qualifying results fill only while the map is empty, so they are read once.
					// Both maps are keyed by car index.
					if (qualiSessionNumFound && qualiPositions.Count == 0 && isRace)
					{
						for (int i = 0; i < irData.SessionData.SessionInfo.Sessions[qualiSessionNum].ResultsPositions.Length; i++)
						{
							int myCarID = Convert.ToInt32(irData.SessionData.SessionInfo.Sessions[qualiSessionNum].ResultsPositions[i].CarIdx);
							qualiPositions[myCarID] = (Convert.ToInt32(irData.SessionData.SessionInfo.Sessions[qualiSessionNum].ResultsPositions[i].Position));
							qualiClassPositions[myCarID] = (Convert.ToInt32(irData.SessionData.SessionInfo.Sessions[qualiSessionNum].ResultsPositions[i].ClassPosition));
						}
					}
					Stopwatch_Stop(28);
					Stopwatch_Stop(27);
					#endregion
				}
				#endregion

				#region collectDriverData
				Stopwatch_Start(29);
				// Slot 29 starts here and slot 30 times collection. Static driver data is
				// recollected on the first run, on a session change, on a re-sent session string,
				// or when the opponent count changes.
				if (!(collectDriverDataDone && !sessionChanged && !sessionStringUpdated) || opponentsCountChanged)
				{
					Stopwatch_Start(30);
					// Opponents are matched to iRacing drivers by car number to learn each list
					// position's car index. If several drivers share a number, the last match
					// wins.
					for (int i = 0; i < irOPDrivers.Length; i++)
					{
						for (int j = 0; j < opponents.Count; ++j)
						{
							if (string.Equals(irOPDrivers[i].CarNumber, opponents[j].CarNumber))
							{
								opponentsCarIdx[j] = Convert.ToInt32(irOPDrivers[i].CarIdx);
							}
						}

						for (int j = 0; j < opponentsClass.Count; ++j)
						{
							if (string.Equals(irOPDrivers[i].CarNumber, opponentsClass[j].CarNumber))
							{
								opponentsInClassCarIdx[j] = Convert.ToInt32(irOPDrivers[i].CarIdx);
							}
						}
					}

					//class color
					for (int i = 0; i < opponents.Count; ++i)
					{
						int carIdx = opponentsCarIdx[i];
						var carClassID = irOPDrivers[carIdx].CarClassID;
						// Classes are listed in order of first appearance. The list index becomes
						// the class bucket used for live positions and iRating groups, and only
						// indices 0 to 9 have buckets.
						if (!carClassList.Contains(carClassID))
						{
							carClassList.Add(carClassID);
						}

						leaderboardCarClassID[carIdx] = carClassID;
						// A white class colour is replaced with a fixed colour. Other "0xRRGGBB"
						// values become opaque ARGB, so "0x5888ff" gives "#FF5888ff".
						leaderboardClassColor[carIdx] = irOPDrivers[carIdx].CarClassColor == "0xffffff" ? "#FF33ceff" : irOPDrivers[carIdx].CarClassColor.Replace("0x", "#FF");
						leaderboardClassName[carIdx] = irOPDrivers[carIdx].CarClassShortName;

						leaderboardCarClassEstLapTime[carIdx] = irOPDrivers[carIdx].CarClassEstLapTime;
						leaderboardLicColor[carIdx] = LicColor(irOPDrivers[carIdx].LicString);
						// Licence text is black when the licence string contains B, C or D
						// anywhere, and white otherwise.
						leaderboardLicTextColor[carIdx] = irOPDrivers[carIdx].LicString.Contains("B") || irOPDrivers[carIdx].LicString.Contains("C") || irOPDrivers[carIdx].LicString.Contains("D") ? "Black" : "White";

						leaderboardSafetyRating[carIdx] = irOPDrivers[carIdx].LicString;
						leaderboardClubName[carIdx] = irOPDrivers[carIdx].ClubName;
						leaderboardIRating[carIdx] = irOPDrivers[carIdx].IRating;
						// The licence text joins the first licence character with the iRating in
						// thousands to one decimal: licence A with 2345 gives "A 2.3k".
						leaderboardLicString[carIdx] = irOPDrivers[carIdx].LicString[0] + " " + string.Format("{0:0.0}", Convert.ToDouble(irOPDrivers[carIdx].IRating) / 1000.0) + "k";
						leaderboardCarNumber[carIdx] = irOPDrivers[carIdx].CarNumber;
						leaderboardCarName[carIdx] = irOPDrivers[carIdx].CarScreenName;
						leaderboardName[carIdx] = irOPDrivers[carIdx].UserName;
						leaderboardTeamName[carIdx] = irOPDrivers[carIdx].TeamName;
						leaderboardAbbrevName[carIdx] = irOPDrivers[carIdx].AbbrevName;
						leaderboardCarLogoPath[carIdx] = "library:Zenmetix\\Logos Cars\\" + irOPDrivers[carIdx].CarScreenName + ".png";

						// The player is found by matching the opponent name against the player
						// name, which sets myCarIdx for every section that uses it.
						if (opponents[i].Name == data.NewData.PlayerName)
						{
							myCarIdx = carIdx;

							// Player properties are pushed when playerData is 0 or the session
							// string was re-sent. playerData is set to 1 and not reset here.
							if (playerData == 0 || sessionStringUpdated == true)
							{
								pluginManager.SetPropertyValue("iRacing_Player_ClassColor", this.GetType(), leaderboardClassColor[carIdx]);
								pluginManager.SetPropertyValue("iRacing_Player_ClassName", this.GetType(), leaderboardClassName[carIdx]);
								pluginManager.SetPropertyValue("iRacing_Player_LicenceColor", this.GetType(), leaderboardLicColor[carIdx]);
								pluginManager.SetPropertyValue("iRacing_Player_SafetyRating", this.GetType(), leaderboardSafetyRating[carIdx]);
								pluginManager.SetPropertyValue("iRacing_Player_iRating", this.GetType(), leaderboardIRating[carIdx]);
								pluginManager.SetPropertyValue("iRacing_Player_LicenceString", this.GetType(), leaderboardLicString[carIdx]);
								pluginManager.SetPropertyValue("iRacing_Player_LicenceTextColor", this.GetType(), leaderboardLicTextColor[carIdx]);
								pluginManager.SetPropertyValue("iRacing_Player_CarNumber", this.GetType(), leaderboardCarNumber[carIdx]);
								pluginManager.SetPropertyValue("iRacing_Player_ClubName", this.GetType(), leaderboardClubName[carIdx]);
								pluginManager.SetPropertyValue("iRacing_Player_CarLogoPath", this.GetType(), leaderboardCarLogoPath[carIdx]);
								pluginManager.SetPropertyValue("iRacing_Player_TeamName", this.GetType(), leaderboardTeamName[carIdx]);
								pluginManager.SetPropertyValue("iRacing_Player_AbbrevName", this.GetType(), leaderboardAbbrevName[carIdx]);
								playerData = 1;
							}
							myClassEstLap = irData.SessionData.DriverInfo.DriverCarEstLapTime;
						}
					}
					collectDriverDataDone = true;
					Stopwatch_Stop(30);

				}
				#endregion

				#region driverData
				if (run10FPS)
				{
					Stopwatch_Start(31);
					for (int i = 0; i < opponents.Count; ++i)
					{
						int carIdx = opponentsCarIdx[i];

						// Slot 31 times this loop. A class not in the list gives -1, which matches
						// no bucket in the per-class blocks.
						leaderboardClassArrayIndex[carIdx] = carClassList.IndexOf(leaderboardCarClassID[carIdx]);
						leaderboardIsInPit[carIdx] = (opponents[i].IsCarInPitLane || (!opponents[i].IsConnected));
						leaderboardIsConnected[carIdx] = (opponents[i].IsConnected);
						// A car in the pit lane before lap 2 gets position -1, so it sorts last
						// and the tracker places it at the top.
						leaderboardTrackPositionPercent[carIdx] = (opponents[i].CurrentLap < 2 && opponents[i].IsCarInPitLane) ? -1 : opponents[i].TrackPositionPercent;
						leaderboardCurrentLap[carIdx] = (opponents[i].TrackPositionPercent == -1) ? leaderboardCurrentLap[carIdx] : opponents[i].CurrentLap;
						// Covered distance is laps plus lap fraction, so lap 5 at 0.25 gives 5.25.
						// It drives live ordering and lap differences.
						leaderboardCoveredDistance[carIdx] = leaderboardCurrentLap[carIdx] + leaderboardTrackPositionPercent[carIdx];
						// Positive means the car has covered less distance than the player. It is
						// computed only in races with a non-zero all-time best and once the player
						// has an entry, and is 0 otherwise.
						leaderboardLapDifference[carIdx] = isRace && myAllTimeBest != 0 && leaderboardCoveredDistance.ContainsKey(myCarIdx) ? leaderboardCoveredDistance[myCarIdx] - leaderboardCoveredDistance[carIdx] : 0;
					}
					Stopwatch_Stop(31);
				}
				#endregion

				#region driverData1FPS
				if (run1FPS)
				{
					Stopwatch_Start(32);
					for (int i = 0; i < opponents.Count; ++i)
					{
						int carIdx = opponentsCarIdx[i];

						leaderboardInitials[carIdx] = opponents[i].Initials;
						leaderboardLastLapTime[carIdx] = opponents[i].LastLapTime;
						leaderboardBestLapTime[carIdx] = opponents[i].BestLapTime;
						// Slot 32 times this loop. In the class view, once the player's class has
						// a leader, the best-lap delta is measured against that class leader.
						// Otherwise it is measured against the first opponent in the list.
						if (!leaderboardClassToggle && leaderFound.ContainsKey(irOPDrivers[myCarIdx].CarClassID) && leaderFound[irOPDrivers[myCarIdx].CarClassID])
						{
							leaderboardDeltaToBest[carIdx] = (opponents[i].BestLapTime - opponents[classLeaderOppoNb[irOPDrivers[myCarIdx].CarClassID]].BestLapTime).TotalSeconds;
						}
						else
						{
							leaderboardDeltaToBest[carIdx] = (opponents[i].BestLapTime - opponents[0].BestLapTime).TotalSeconds;
						}

						// A last lap equal to the session's overall fastest, or to the player's
						// class fastest for a car in the player's class, shows purple. A lap equal
						// to the car's own best shows green. Both fastest values come from earlier
						// 1-per-second runs.
						leaderboardLastLapColor[carIdx] = ((leaderboardLastLapTime[carIdx] == sessionOverallFastestLapTime)) ? "MediumPurple" : ((leaderboardCarClassID[carIdx] == leaderboardCarClassID[myCarIdx]) && (leaderboardLastLapTime[carIdx] == sessionMyClassFastestLapTime)) ? "MediumPurple" : ((leaderboardLastLapTime[carIdx] == leaderboardBestLapTime[carIdx])) ? "#FF00c702" : default_LastLapColor;
						// The gap change is the player's last lap minus the car's, computed only
						// when both are non-zero. Example: 91.2 against 90.7 gives +0.5 s, time
						// the car gained.
						leaderboardGapChangeLastLap[carIdx] = (data.NewData.LastLapTime.TotalSeconds != 0 && (-opponents[i].LastLapTime).TotalSeconds != 0) ? (data.NewData.LastLapTime - opponents[i].LastLapTime) : new TimeSpan(0);
						// The class position shown follows the setting: the live position computed
						// below, or the host's value.
						leaderboardPositionInClassDisplayed[carIdx] = Settings.DisplayLiveClassPosition ? leaderboardPositionInClass[carIdx] : opponents[i].PositionInClass;
					}
					Stopwatch_Stop(32);


					Stopwatch_Start(33);
					// Slots 33 and 34 start here. Covered distances are bucketed by class index.
					// The buckets are not cleared here, so a car keeps its last entry.
					if (useLivePosition)
					{
						Stopwatch_Start(34);
						for (int i = 0; i < opponents.Count; ++i)
						{
							int carIdx = opponentsCarIdx[i];

							if (leaderboardClassArrayIndex[carIdx] == 0)
							{
								livePosition_Class0[carIdx] = leaderboardCoveredDistance[carIdx];
							}
							if (leaderboardClassArrayIndex[carIdx] == 1)
							{
								livePosition_Class1[carIdx] = leaderboardCoveredDistance[carIdx];
							}
							if (leaderboardClassArrayIndex[carIdx] == 2)
							{
								livePosition_Class2[carIdx] = leaderboardCoveredDistance[carIdx];
							}
							if (leaderboardClassArrayIndex[carIdx] == 3)
							{
								livePosition_Class3[carIdx] = leaderboardCoveredDistance[carIdx];
							}
							if (leaderboardClassArrayIndex[carIdx] == 4)
							{
								livePosition_Class4[carIdx] = leaderboardCoveredDistance[carIdx];
							}
							if (leaderboardClassArrayIndex[carIdx] == 5)
							{
								livePosition_Class5[carIdx] = leaderboardCoveredDistance[carIdx];
							}
							if (leaderboardClassArrayIndex[carIdx] == 6)
							{
								livePosition_Class6[carIdx] = leaderboardCoveredDistance[carIdx];
							}
							if (leaderboardClassArrayIndex[carIdx] == 7)
							{
								livePosition_Class7[carIdx] = leaderboardCoveredDistance[carIdx];
							}
							if (leaderboardClassArrayIndex[carIdx] == 8)
							{
								livePosition_Class8[carIdx] = leaderboardCoveredDistance[carIdx];
							}
							if (leaderboardClassArrayIndex[carIdx] == 9)
							{
								livePosition_Class9[carIdx] = leaderboardCoveredDistance[carIdx];
							}
						}
						Stopwatch_Stop(34);

						Stopwatch_Start(35);

						// Slot 35 times the sorting. Sorting each bucket by distance, largest
						// first, gives the running order as a list of car indices. A car's
						// position is its index plus 1.
						livePositionList = leaderboardCoveredDistance.OrderByDescending(key => key.Value).ToList();
						orderedLivePosition = livePositionList.ToDictionary(x => x.Key, x => x.Value);
						orderedLeaderboardLivePositionOnTrackList = orderedLivePosition.Keys.ToList();

						livePosition_ClassList0 = livePosition_Class0.OrderByDescending(key => key.Value).ToList();
						orderedLivePosition_Class0 = livePosition_ClassList0.ToDictionary(x => x.Key, x => x.Value);
						orderedLivePosition_ClassList0 = orderedLivePosition_Class0.Keys.ToList();

						livePosition_ClassList1 = livePosition_Class1.OrderByDescending(key => key.Value).ToList();
						orderedLivePosition_Class1 = livePosition_ClassList1.ToDictionary(x => x.Key, x => x.Value);
						orderedLivePosition_ClassList1 = orderedLivePosition_Class1.Keys.ToList();

						livePosition_ClassList2 = livePosition_Class2.OrderByDescending(key => key.Value).ToList();
						orderedLivePosition_Class2 = livePosition_ClassList2.ToDictionary(x => x.Key, x => x.Value);
						orderedLivePosition_ClassList2 = orderedLivePosition_Class2.Keys.ToList();

						livePosition_ClassList3 = livePosition_Class3.OrderByDescending(key => key.Value).ToList();
						orderedLivePosition_Class3 = livePosition_ClassList3.ToDictionary(x => x.Key, x => x.Value);
						orderedLivePosition_ClassList3 = orderedLivePosition_Class3.Keys.ToList();

						livePosition_ClassList4 = livePosition_Class4.OrderByDescending(key => key.Value).ToList();
						orderedLivePosition_Class4 = livePosition_ClassList4.ToDictionary(x => x.Key, x => x.Value);
						orderedLivePosition_ClassList4 = orderedLivePosition_Class4.Keys.ToList();

						livePosition_ClassList5 = livePosition_Class5.OrderByDescending(key => key.Value).ToList();
						orderedLivePosition_Class5 = livePosition_ClassList5.ToDictionary(x => x.Key, x => x.Value);
						orderedLivePosition_ClassList5 = orderedLivePosition_Class5.Keys.ToList();

						livePosition_ClassList6 = livePosition_Class6.OrderByDescending(key => key.Value).ToList();
						orderedLivePosition_Class6 = livePosition_ClassList6.ToDictionary(x => x.Key, x => x.Value);
						orderedLivePosition_ClassList6 = orderedLivePosition_Class6.Keys.ToList();

						livePosition_ClassList7 = livePosition_Class7.OrderByDescending(key => key.Value).ToList();
						orderedLivePosition_Class7 = livePosition_ClassList7.ToDictionary(x => x.Key, x => x.Value);
						orderedLivePosition_ClassList7 = orderedLivePosition_Class7.Keys.ToList();

						livePosition_ClassList8 = livePosition_Class8.OrderByDescending(key => key.Value).ToList();
						orderedLivePosition_Class8 = livePosition_ClassList8.ToDictionary(x => x.Key, x => x.Value);
						orderedLivePosition_ClassList8 = orderedLivePosition_Class8.Keys.ToList();

						livePosition_ClassList9 = livePosition_Class9.OrderByDescending(key => key.Value).ToList();
						orderedLivePosition_Class9 = livePosition_ClassList9.ToDictionary(x => x.Key, x => x.Value);
						orderedLivePosition_ClassList9 = orderedLivePosition_Class9.Keys.ToList();

						Stopwatch_Stop(35);

						Stopwatch_Start(36);

						// Slot 36 times this selection. The player's class order is picked by
						// their class bucket and is used by the non-relative and class leaderboard
						// sections.
						if (leaderboardClassArrayIndex[myCarIdx] == 0)
						{
							orderedLivePosition_MyClassList = orderedLivePosition_ClassList0;
						}
						if (leaderboardClassArrayIndex[myCarIdx] == 1)
						{
							orderedLivePosition_MyClassList = orderedLivePosition_ClassList1;
						}
						if (leaderboardClassArrayIndex[myCarIdx] == 2)
						{
							orderedLivePosition_MyClassList = orderedLivePosition_ClassList2;
						}
						if (leaderboardClassArrayIndex[myCarIdx] == 3)
						{
							orderedLivePosition_MyClassList = orderedLivePosition_ClassList3;
						}
						if (leaderboardClassArrayIndex[myCarIdx] == 4)
						{
							orderedLivePosition_MyClassList = orderedLivePosition_ClassList4;
						}
						if (leaderboardClassArrayIndex[myCarIdx] == 5)
						{
							orderedLivePosition_MyClassList = orderedLivePosition_ClassList5;
						}
						if (leaderboardClassArrayIndex[myCarIdx] == 6)
						{
							orderedLivePosition_MyClassList = orderedLivePosition_ClassList6;
						}
						if (leaderboardClassArrayIndex[myCarIdx] == 7)
						{
							orderedLivePosition_MyClassList = orderedLivePosition_ClassList7;
						}
						if (leaderboardClassArrayIndex[myCarIdx] == 8)
						{
							orderedLivePosition_MyClassList = orderedLivePosition_ClassList8;
						}
						if (leaderboardClassArrayIndex[myCarIdx] == 9)
						{
							orderedLivePosition_MyClassList = orderedLivePosition_ClassList9;
						}

						Stopwatch_Stop(36);
					}
					Stopwatch_Start(37);

					for (int i = 0; i < opponents.Count; ++i)
					{
						int carIdx = opponentsCarIdx[i];

						if (useLivePosition)
						{
							if (leaderboardClassArrayIndex[carIdx] == 0)
							{
								// Slot 37 times this loop. FindIndex returns -1 for a car missing
								// from its bucket, which gives position 0.
								leaderboardPositionInClass[carIdx] = orderedLivePosition_ClassList0.FindIndex(a => a == carIdx) + 1;
							}
							if (leaderboardClassArrayIndex[carIdx] == 1)
							{
								leaderboardPositionInClass[carIdx] = orderedLivePosition_ClassList1.FindIndex(a => a == carIdx) + 1;
							}
							if (leaderboardClassArrayIndex[carIdx] == 2)
							{
								leaderboardPositionInClass[carIdx] = orderedLivePosition_ClassList2.FindIndex(a => a == carIdx) + 1;
							}
							if (leaderboardClassArrayIndex[carIdx] == 3)
							{
								leaderboardPositionInClass[carIdx] = orderedLivePosition_ClassList3.FindIndex(a => a == carIdx) + 1;
							}
							if (leaderboardClassArrayIndex[carIdx] == 4)
							{
								leaderboardPositionInClass[carIdx] = orderedLivePosition_ClassList4.FindIndex(a => a == carIdx) + 1;
							}
							if (leaderboardClassArrayIndex[carIdx] == 5)
							{
								leaderboardPositionInClass[carIdx] = orderedLivePosition_ClassList5.FindIndex(a => a == carIdx) + 1;
							}
							if (leaderboardClassArrayIndex[carIdx] == 6)
							{
								leaderboardPositionInClass[carIdx] = orderedLivePosition_ClassList6.FindIndex(a => a == carIdx) + 1;
							}
							if (leaderboardClassArrayIndex[carIdx] == 7)
							{
								leaderboardPositionInClass[carIdx] = orderedLivePosition_ClassList7.FindIndex(a => a == carIdx) + 1;
							}
							if (leaderboardClassArrayIndex[carIdx] == 8)
							{
								leaderboardPositionInClass[carIdx] = orderedLivePosition_ClassList8.FindIndex(a => a == carIdx) + 1;
							}
							if (leaderboardClassArrayIndex[carIdx] == 9)
							{
								leaderboardPositionInClass[carIdx] = orderedLivePosition_ClassList9.FindIndex(a => a == carIdx) + 1;
							}

							// The overall live position is assigned only when the sorted list
							// covers at least as many cars as the opponent list, and is 0
							// otherwise.
							leaderboardPosition[carIdx] = (orderedLeaderboardLivePositionOnTrackList.Count >= opponents.Count ? orderedLeaderboardLivePositionOnTrackList.FindIndex(a => a == carIdx) + 1 : 0);
						}
						else
						{
							// Without live positions, the host's positions are used in races or
							// for cars with a best lap. Other cars get the default values.
							if (isRace || leaderboardBestLapTime[carIdx].TotalSeconds != 0)
							{
								leaderboardPosition[carIdx] = opponents[i].Position;
								leaderboardPositionInClass[carIdx] = opponents[i].PositionInClass;
							}
							else
							{
								leaderboardPosition[carIdx] = default_Position;
								leaderboardPositionInClass[carIdx] = default_PositionInClass;
							}
						}

						// Re-read on every pass, so after the loop the player's fields hold the
						// player's final positions.
						myPosition = leaderboardPosition[myCarIdx];
						myPositionInClass = leaderboardPositionInClass[myCarIdx];

						if (isRace && qualiClassPositions.ContainsKey(carIdx))
						{
							// The gain is the qualifying class position minus the displayed one,
							// plus 1. Example: 8 and 5 give +4 in green. Zero shows "=" in gray,
							// and a negative value shows red with its own sign.
							int positionsGained = qualiClassPositions[carIdx] - leaderboardPositionInClassDisplayed[carIdx] + 1;
							leaderboardPositionInClassGain[carIdx] = (positionsGained == 0 ? "=" : positionsGained > 0 ? "+" + positionsGained.ToString("0;-#") : positionsGained.ToString());
							leaderboardPositionInClassGainColor[carIdx] = (positionsGained == 0 ? "Gray" : positionsGained > 0 ? "#FF00c702" : "Red");
						}
					}
					Stopwatch_Stop(37);
					Stopwatch_Stop(33);
				}
				#endregion

				#region driverData1FPS2
				if (run1FPS)
				{
					Stopwatch_Start(38);

					for (int i = 0; i < opponents.Count; ++i)
					{
						int carIdx = opponentsCarIdx[i];

						if (leaderboardCurrentLap[carIdx] != null)
						{
							// Slot 38 times this loop. Every frame in the pit, or on lap 0, moves
							// the last pit lap to the lap before the current one. Example: in the
							// pit on lap 10 gives 9, so on lap 15 the stint is 6 laps.
							if (leaderboardIsInPit[carIdx] || leaderboardCurrentLap[carIdx] == 0)
							{
								lastPitLap[carIdx] = leaderboardCurrentLap[carIdx] - 1;
							}
							leaderboardStintLength[carIdx] = lastPitLap[carIdx] == default_lastPitLap ? default_StintLength : leaderboardCurrentLap[carIdx] - lastPitLap[carIdx];
						}
						else
						{
							leaderboardStintLength[carIdx] = default_StintLength;
						}
					}
					Stopwatch_Stop(38);
				}
				#endregion

				#region driverData1FPS3
				if (runEvery5Sec && isRace)
				{
					Stopwatch_Start(39);

					for (int i = 0; i < opponents.Count; ++i)
					{
						int carIdx = opponentsCarIdx[i];
						// Slot 39 times this block, which runs every five seconds in races.
						// iRatings are grouped by class, keyed by host class position. A later car
						// with the same position overwrites an earlier one.
						if (leaderboardClassArrayIndex[carIdx] == 0)
						{
							classOpponentsIRatings0[opponents[i].PositionInClass] = leaderboardIRating[carIdx];
						}
						if (leaderboardClassArrayIndex[carIdx] == 1)
						{
							classOpponentsIRatings1[opponents[i].PositionInClass] = leaderboardIRating[carIdx];
						}
						if (leaderboardClassArrayIndex[carIdx] == 2)
						{
							classOpponentsIRatings2[opponents[i].PositionInClass] = leaderboardIRating[carIdx];
						}
						if (leaderboardClassArrayIndex[carIdx] == 3)
						{
							classOpponentsIRatings3[opponents[i].PositionInClass] = leaderboardIRating[carIdx];
						}
						if (leaderboardClassArrayIndex[carIdx] == 4)
						{
							classOpponentsIRatings4[opponents[i].PositionInClass] = leaderboardIRating[carIdx];
						}
						if (leaderboardClassArrayIndex[carIdx] == 5)
						{
							classOpponentsIRatings5[opponents[i].PositionInClass] = leaderboardIRating[carIdx];
						}
						if (leaderboardClassArrayIndex[carIdx] == 6)
						{
							classOpponentsIRatings6[opponents[i].PositionInClass] = leaderboardIRating[carIdx];
						}
						if (leaderboardClassArrayIndex[carIdx] == 7)
						{
							classOpponentsIRatings7[opponents[i].PositionInClass] = leaderboardIRating[carIdx];
						}
						if (leaderboardClassArrayIndex[carIdx] == 8)
						{
							classOpponentsIRatings8[opponents[i].PositionInClass] = leaderboardIRating[carIdx];
						}
						if (leaderboardClassArrayIndex[carIdx] == 9)
						{
							classOpponentsIRatings9[opponents[i].PositionInClass] = leaderboardIRating[carIdx];
						}
					}
					for (int i = 0; i < opponents.Count; ++i)
					{
						int carIdx = opponentsCarIdx[i];
						if (leaderboardClassArrayIndex[carIdx] == 0)
						{
							classOpponentsIRatingsCurrent = classOpponentsIRatings0;
						}
						if (leaderboardClassArrayIndex[carIdx] == 1)
						{
							classOpponentsIRatingsCurrent = classOpponentsIRatings1;
						}
						if (leaderboardClassArrayIndex[carIdx] == 2)
						{
							classOpponentsIRatingsCurrent = classOpponentsIRatings2;
						}
						if (leaderboardClassArrayIndex[carIdx] == 3)
						{
							classOpponentsIRatingsCurrent = classOpponentsIRatings3;
						}
						if (leaderboardClassArrayIndex[carIdx] == 4)
						{
							classOpponentsIRatingsCurrent = classOpponentsIRatings4;
						}
						if (leaderboardClassArrayIndex[carIdx] == 5)
						{
							classOpponentsIRatingsCurrent = classOpponentsIRatings5;
						}
						if (leaderboardClassArrayIndex[carIdx] == 6)
						{
							classOpponentsIRatingsCurrent = classOpponentsIRatings6;
						}
						if (leaderboardClassArrayIndex[carIdx] == 7)
						{
							classOpponentsIRatingsCurrent = classOpponentsIRatings7;
						}
						if (leaderboardClassArrayIndex[carIdx] == 8)
						{
							classOpponentsIRatingsCurrent = classOpponentsIRatings8;
						}
						if (leaderboardClassArrayIndex[carIdx] == 9)
						{
							classOpponentsIRatingsCurrent = classOpponentsIRatings9;
						}

						// Each car's estimate is computed against a sorted copy of its class's
						// ratings, so the estimator sees the positions in ascending order.
						leaderboardIRGainEstimation[carIdx] = IRGainLossEstimation(opponents[i].PositionInClass, leaderboardIRating[carIdx], new SortedDictionary<int, double>(classOpponentsIRatingsCurrent));
					}

					// The groups are cleared after use, so each run rebuilds them from current
					// positions.
					classOpponentsIRatings0.Clear();
					classOpponentsIRatings1.Clear();
					classOpponentsIRatings2.Clear();
					classOpponentsIRatings3.Clear();
					classOpponentsIRatings4.Clear();
					classOpponentsIRatings5.Clear();
					classOpponentsIRatings6.Clear();
					classOpponentsIRatings7.Clear();
					classOpponentsIRatings8.Clear();
					classOpponentsIRatings9.Clear();
					Stopwatch_Stop(39);
				}
				#endregion

				#region Estimated SOF
				// Slot 40 times this calculation. Strength of field is computed once and again
				// whenever the session string is re-sent.
				if (sessionStringUpdated || !sofCalculated)
				{
					Stopwatch_Start(40);

					int numOfCars = opponentsClass.Count;
					for (int classIndex = 0; classIndex < numOfCars; classIndex++)
					{
						classIratings[classIndex] = Convert.ToDouble(opponentsClass[classIndex].IRacing_IRating);
					}

					double powerSum = 0;
					// Each rating adds 2^(-rating / 1600), for at most 64 cars.
					for (int i = 0; i < opponentsClass.Count && i < 64; i++)
					{
						powerSum += Math.Pow(2, -classIratings[i] / 1600);
					}

					// SOF = 1600 / ln 2 x ln(count / sum). Example: two cars at 1600 each add 0.5
					// apiece, a sum of 1, giving 1600 / ln 2 x ln 2 = 1600.
					double sofValue = Math.Round(1600 / Math.Log(2) * Math.Log(numOfCars / powerSum));
					// Rounded to hundreds and shown in thousands, so 1600 gives "1.6k".
					string sofValueK = Convert.ToString(Math.Round(sofValue / 100) / 10) + "k";

					pluginManager.SetPropertyValue("iRacing_Class_SOF", this.GetType(), sofValue);
					pluginManager.SetPropertyValue("iRacing_Class_SOFK", this.GetType(), sofValueK);
					sofCalculated = true;
					Stopwatch_Stop(40);
				}

				#endregion

				#region driverData2
				if (run10FPS)
				{
					Stopwatch_Start(41);

					for (int i = 0; i < opponents.Count; ++i)
					{
						int carIdx = opponentsCarIdx[i];
						Int64 carClassID = irOPDrivers[carIdx].CarClassID;

						// Slot 41 times this loop. The class leader's lap fraction, covered
						// distance, estimated-time fraction and list position are stored per
						// class. Cars listed before the leader use the values from the previous
						// run.
						if (leaderboardPositionInClass[carIdx] == 1)
						{
							leaderLapDistPct[carClassID] = leaderboardTrackPositionPercent[carIdx];
							leaderCoveredDist[carClassID] = leaderboardCoveredDistance[carIdx];
							leaderLapTimePct[carClassID] = (irData.Telemetry.CarIdxEstTime[carIdx]) / leaderboardCarClassEstLapTime[carIdx];
							classLeaderOppoNb[carClassID] = i;
							leaderFound[carClassID] = true;
						}
						if (leaderFound.ContainsKey(carClassID))
						{
							float carLapDistPct = (irData.Telemetry.CarIdxLapDistPct[carIdx]);
							double? vehicleLaptimePct = irData.Telemetry.CarIdxEstTime[carIdx] / leaderboardCarClassEstLapTime[carIdx];
							double? deltaLap = leaderLapTimePct[carClassID] - vehicleLaptimePct;

							// If the car is behind the leader's lap fraction, the gap is the
							// difference in estimated-time fractions times the class lap estimate.
							// Otherwise the gap wraps one lap. Example with a 100 s estimate:
							// leader 0.50, car 0.40 gives 10 s. Leader 0.10, car 0.90 gives (0.1 +
							// 0.1) x 100 = 20 s.
							leaderboardGapToLeader[carIdx] = ((carLapDistPct - 0.0000001) < leaderLapDistPct[carClassID]) ? (deltaLap * leaderboardCarClassEstLapTime[carIdx]) : ((1 - vehicleLaptimePct) + leaderLapTimePct[carClassID]) * leaderboardCarClassEstLapTime[carIdx];
							double? gapToLeader = (leaderCoveredDist[carClassID] - leaderboardCoveredDistance[carIdx]);
							// More than one lap down is shown in laps, such as "2.3L". Otherwise
							// it is shown in seconds.
							leaderboardGapToLeaderString[carIdx] = (gapToLeader > 1 ? string.Format("{0:0.0}", gapToLeader) + "L" : string.Format("{0:0.0}", leaderboardGapToLeader[carIdx]));
							// Whole laps are added back as lap estimates: 2.3 laps and 20 s with a
							// 100 s estimate give 220 s, which lets intervals span lapped cars.
							leaderboardNonRelativeGapToLeader[carIdx] = (gapToLeader > 1) ? Math.Floor(Convert.ToDouble(gapToLeader)) * leaderboardCarClassEstLapTime[carIdx] + leaderboardGapToLeader[carIdx] : leaderboardGapToLeader[carIdx];
						}
						// With live positions, cars below first place get an interval to the car
						// one place ahead in their class. That car is at index position - 2 of the
						// sorted class list.
						if (useLivePosition && leaderboardPositionInClass[carIdx] > 1)
						{
							if (orderedLeaderboardLivePositionOnTrackList.Count >= opponents.Count && sessionState > 1)
							{
								int? leaderboardInterval_CarAheadIdx = default;
								if (leaderboardClassArrayIndex[carIdx] == 0)
								{
									leaderboardInterval_CarAheadIdx = orderedLivePosition_ClassList0[leaderboardPositionInClass[carIdx] - 2];
								}
								if (leaderboardClassArrayIndex[carIdx] == 1)
								{
									leaderboardInterval_CarAheadIdx = orderedLivePosition_ClassList1[leaderboardPositionInClass[carIdx] - 2];
								}
								if (leaderboardClassArrayIndex[carIdx] == 2)
								{
									leaderboardInterval_CarAheadIdx = orderedLivePosition_ClassList2[leaderboardPositionInClass[carIdx] - 2];
								}
								if (leaderboardClassArrayIndex[carIdx] == 3)
								{
									leaderboardInterval_CarAheadIdx = orderedLivePosition_ClassList3[leaderboardPositionInClass[carIdx] - 2];
								}
								if (leaderboardClassArrayIndex[carIdx] == 4)
								{
									leaderboardInterval_CarAheadIdx = orderedLivePosition_ClassList4[leaderboardPositionInClass[carIdx] - 2];
								}
								if (leaderboardClassArrayIndex[carIdx] == 5)
								{
									leaderboardInterval_CarAheadIdx = orderedLivePosition_ClassList5[leaderboardPositionInClass[carIdx] - 2];
								}
								if (leaderboardClassArrayIndex[carIdx] == 6)
								{
									leaderboardInterval_CarAheadIdx = orderedLivePosition_ClassList6[leaderboardPositionInClass[carIdx] - 2];
								}
								if (leaderboardClassArrayIndex[carIdx] == 7)
								{
									leaderboardInterval_CarAheadIdx = orderedLivePosition_ClassList7[leaderboardPositionInClass[carIdx] - 2];
								}
								if (leaderboardClassArrayIndex[carIdx] == 8)
								{
									leaderboardInterval_CarAheadIdx = orderedLivePosition_ClassList8[leaderboardPositionInClass[carIdx] - 2];
								}
								if (leaderboardClassArrayIndex[carIdx] == 9)
								{
									leaderboardInterval_CarAheadIdx = orderedLivePosition_ClassList9[leaderboardPositionInClass[carIdx] - 2];
								}

								// Interval = own gap to leader minus the gap of the car ahead,
								// rounded to 0.1: 220 - 205.4 gives 14.6.
								leaderboardInterval[carIdx] = Math.Round(Convert.ToDouble(leaderboardNonRelativeGapToLeader[carIdx] - leaderboardNonRelativeGapToLeader[leaderboardInterval_CarAheadIdx.GetValueOrDefault()].GetValueOrDefault()), 1);
							}
							else
							{
								leaderboardInterval[carIdx] = default_Interval;
							}
						}
						else
						{
							leaderboardInterval[carIdx] = default_Interval;
						}
					}

					Stopwatch_Stop(41);
				}
				#endregion
				#region DriverAheadBehind Variables
				if (run10FPS)
				{
					Stopwatch_Start(42);

					// Slot 42 times this block. Up to five relative slots in each direction are
					// reset to DefaultCarIdx, then filled by matching car numbers, so slots
					// without a car keep the default.
					for (int i = 0; i < 5; i++)
					{
						opponentsAheadCarIdx[i] = DefaultCarIdx;
						opponentsBehindCarIdx[i] = DefaultCarIdx;
						opponentsAheadInClassCarIdx[i] = DefaultCarIdx;
						opponentsBehindInClassCarIdx[i] = DefaultCarIdx;
					}

					for (int i = 0; i < irOPDrivers.Length; ++i)
					{
						for (int j = 0; j < opponentsAhead.Count && j < 5; ++j)
						{
							if (string.Equals(irOPDrivers[i].CarNumber, opponentsAhead[j].CarNumber))
							{
								opponentsAheadCarIdx[j] = Convert.ToInt32(irOPDrivers[i].CarIdx);
							}
						}

						for (int j = 0; j < opponentsBehind.Count && j < 5; ++j)
						{
							if (string.Equals(irOPDrivers[i].CarNumber, opponentsBehind[j].CarNumber))
							{
								opponentsBehindCarIdx[j] = Convert.ToInt32(irOPDrivers[i].CarIdx);
							}
						}

						for (int j = 0; j < opponentsAheadInClass.Count && j < 5; ++j)
						{
							if (string.Equals(irOPDrivers[i].CarNumber, opponentsAheadInClass[j].CarNumber))
							{
								opponentsAheadInClassCarIdx[j] = Convert.ToInt32(irOPDrivers[i].CarIdx);
							}
						}

						for (int j = 0; j < opponentsBehindInClass.Count && j < 5; ++j)
						{
							if (string.Equals(irOPDrivers[i].CarNumber, opponentsBehindInClass[j].CarNumber))
							{
								opponentsBehindInClassCarIdx[j] = Convert.ToInt32(irOPDrivers[i].CarIdx);
							}
						}
					}

					for (int i = 0; i < opponentsAhead.Count() && i < 5; i++)
					{
						double myEstLaptimePct = myEstTime / myClassEstLap;
						double? opponentAhead_LaptimePct = irData.Telemetry.CarIdxEstTime[opponentsAheadCarIdx[i]] / leaderboardCarClassEstLapTime[opponentsAheadCarIdx[i]];
						// Time fractions are compared around the lap. If the car ahead is further
						// round than the player, the gap is the plain difference. Otherwise it
						// wraps. Example with a 100 s estimate: player at 0.95 and car at 0.05
						// give (1 - 0.95) + 0.05 = 10 s.
						double? relativeAheadGapToPlayer_Temp = irData.Telemetry.CarIdxLapDistPct[opponentsAheadCarIdx[i]] > myLapDistPct ? opponentAhead_LaptimePct - myEstLaptimePct : (1 - myEstLaptimePct) + opponentAhead_LaptimePct;
						relativeAheadGapToPlayer[i] = relativeAheadGapToPlayer_Temp * myClassEstLap;
						bool increased = Increased(("relativeAheadGapToPlayerColorInc_" + string.Format("{0:00}", i)), Math.Round(Convert.ToDouble(relativeAheadGapToPlayer[i]), gapColorRoundingDecimal), gapColorDelay);
						bool decreased = Decreased(("relativeAheadGapToPlayerColorDec_" + string.Format("{0:00}", i)), Math.Round(Convert.ToDouble(relativeAheadGapToPlayer[i]), gapColorRoundingDecimal), gapColorDelay);
						// Green means the rounded gap shrank and red means it grew, as reported by
						// the keyed Decreased and Increased helpers. Colours stay transparent
						// while the player's position is changing.
						relativeAheadGapToPlayerColor[i] = (!myPositionChanged && decreased) ? "#FF00c702" : (!myPositionChanged && increased) ? "#FFB40800" : "Transparent";
					}

					for (int i = 0; i < opponentsBehind.Count() && i < 5; i++)
					{
						double myEstLaptimePct = myEstTime / myClassEstLap;
						double? opponentBehind_LaptimePct = irData.Telemetry.CarIdxEstTime[opponentsBehindCarIdx[i]] / leaderboardCarClassEstLapTime[opponentsBehindCarIdx[i]];
						// Cars behind give negative gaps. Example: player at 0.05 and car at 0.95
						// give 0.95 - 1.05 = -0.10, or -10 s.
						double? relativeBehindGapToPlayer_Temp = irData.Telemetry.CarIdxLapDistPct[opponentsBehindCarIdx[i]] < myLapDistPct ? opponentBehind_LaptimePct - myEstLaptimePct : opponentBehind_LaptimePct - (myEstLaptimePct + 1);

						relativeBehindGapToPlayer[i] = relativeBehindGapToPlayer_Temp * myClassEstLap;
						bool increased = Increased(("relativeBehindGapToPlayerColorInc_" + string.Format("{0:00}", i)), Math.Round(Convert.ToDouble(relativeBehindGapToPlayer[i]), gapColorRoundingDecimal), gapColorDelay);
						bool decreased = Decreased(("relativeBehindGapToPlayerColorDec_" + string.Format("{0:00}", i)), Math.Round(Convert.ToDouble(relativeBehindGapToPlayer[i]), gapColorRoundingDecimal), gapColorDelay);
						relativeBehindGapToPlayerColor[i] = (!myPositionChanged && decreased) ? "#FF00c702" : (!myPositionChanged && increased) ? "#FFB40800" : "Transparent";
					}

					for (int i = 0; i < opponentsAheadInClass.Count() && i < 5; i++)
					{
						// The in-class relative uses raw estimated times in seconds and wraps with
						// the player's class lap estimate instead of fractions.
						relativeAheadInClassGapToPlayer[i] = irData.Telemetry.CarIdxLapDistPct[opponentsAheadInClassCarIdx[i]] > myLapDistPct ? irData.Telemetry.CarIdxEstTime[opponentsAheadInClassCarIdx[i]] - myEstTime : (myClassEstLap - myEstTime) + irData.Telemetry.CarIdxEstTime[opponentsAheadInClassCarIdx[i]];
						bool increased = Increased(("relativeAheadInClassGapToPlayerColorInc_" + string.Format("{0:00}", i)), Math.Round(Convert.ToDouble(relativeAheadInClassGapToPlayer[i]), gapColorRoundingDecimal), gapColorDelay);
						bool decreased = Decreased(("relativeAheadInClassGapToPlayerColorDec_" + string.Format("{0:00}", i)), Math.Round(Convert.ToDouble(relativeAheadInClassGapToPlayer[i]), gapColorRoundingDecimal), gapColorDelay);
						relativeAheadInClassGapToPlayerColor[i] = (!myPositionChanged && decreased) ? "#FF00c702" : (!myPositionChanged && increased) ? "#FFB40800" : "Transparent";
					}
					for (int i = 0; i < opponentsBehindInClass.Count() && i < 5; i++)
					{
						relativeBehindInClassGapToPlayer[i] = irData.Telemetry.CarIdxLapDistPct[opponentsBehindInClassCarIdx[i]] < myLapDistPct ? irData.Telemetry.CarIdxEstTime[opponentsBehindInClassCarIdx[i]] - myEstTime : -((myEstTime + myClassEstLap) - irData.Telemetry.CarIdxEstTime[opponentsBehindInClassCarIdx[i]]);
						bool increased = Increased(("relativeBehindInClassGapToPlayerColorInc_" + string.Format("{0:00}", i)), Math.Round(Convert.ToDouble(relativeBehindInClassGapToPlayer[i]), gapColorRoundingDecimal), gapColorDelay);
						bool decreased = Decreased(("relativeBehindInClassGapToPlayerColorDec_" + string.Format("{0:00}", i)), Math.Round(Convert.ToDouble(relativeBehindInClassGapToPlayer[i]), gapColorRoundingDecimal), gapColorDelay);
						relativeBehindInClassGapToPlayerColor[i] = (!myPositionChanged && decreased) ? "#FF00c702" : (!myPositionChanged && increased) ? "#FFB40800" : "Transparent";
					}

					Stopwatch_Stop(42);
				}
				#endregion

				#region driverData 10FPS2
				// Slot 43 times the 10-per-second part. Non-relative neighbours in class are used
				// only in races with live positions.
				if (isRace && useLivePosition)
				{
					if (run10FPS)
					{
						Stopwatch_Start(43);

						nonRelativeGapToPlayerAhead00 = 0;
						nonRelativeGapToPlayerColorAhead00 = "Transparent";
						nonRelativeGapToPlayerBehind00 = 0;
						nonRelativeGapToPlayerColorBehind00 = "Transparent";
						// The gap ahead is the player's own interval. The gap behind is the
						// negated interval of the next car in the player's class order.
						if (myPositionInClass > 1 && orderedLivePosition_MyClassList.Count >= myPositionInClass)
						{
							nonRelativeGapToPlayerAhead00 = leaderboardInterval[myCarIdx];
							bool increased = Increased(("nonrelativeAheadGapToPlayerColorInc" + "00"), Math.Round(Convert.ToDouble(nonRelativeGapToPlayerAhead00), gapColorRoundingDecimal), gapColorDelay);
							bool decreased = Decreased(("nonrelativeAheadGapToPlayerColorDec" + "00"), Math.Round(Convert.ToDouble(nonRelativeGapToPlayerAhead00), gapColorRoundingDecimal), gapColorDelay);
							nonRelativeGapToPlayerColorAhead00 = (!myPositionChanged && decreased) ? "#FF00c702" : (!myPositionInClassChanged && increased) ? "#FFB40800" : "Transparent";
						}
						if (myPositionInClass < opponentsClass.Count && orderedLivePosition_MyClassList.Count > myPositionInClass)
						{
							carBehindInClassCarIdx = orderedLivePosition_MyClassList[myPositionInClass];
							nonRelativeGapToPlayerBehind00 = -leaderboardInterval[carBehindInClassCarIdx];
							bool increased = Increased(("nonrelativeBehindGapToPlayerColorInc" + "00"), Math.Round(Convert.ToDouble(nonRelativeGapToPlayerBehind00), gapColorRoundingDecimal), gapColorDelay);
							bool decreased = Decreased(("nonrelativeBehindGapToPlayerColorDec" + "00"), Math.Round(Convert.ToDouble(nonRelativeGapToPlayerBehind00), gapColorRoundingDecimal), gapColorDelay);
							nonRelativeGapToPlayerColorBehind00 = (!myPositionChanged && decreased) ? "#FF00c702" : (!myPositionInClassChanged && increased) ? "#FFB40800" : "Transparent";
						}

						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverAheadInClass_00_GapToPlayer", this.GetType(), nonRelativeGapToPlayerAhead00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverAheadInClass_00_GapToPlayerColor", this.GetType(), nonRelativeGapToPlayerColorAhead00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverBehindInClass_00_GapToPlayer", this.GetType(), nonRelativeGapToPlayerBehind00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverBehindInClass_00_GapToPlayerColor", this.GetType(), nonRelativeGapToPlayerColorBehind00);

						Stopwatch_Stop(43);
					}
					#endregion
					#region driverData1FPS5
					if (run1FPS)
					{
						Stopwatch_Start(44);

						// Slot 44 times this part. Fields are reset to placeholders each run so a
						// missing neighbour shows blank values.
						nonRelativePositionInClassAhead00 = 0;
						nonRelativeLastLapTimeAhead00 = new TimeSpan(0, 0, 0);
						nonRelativeClassColorAhead00 = "#FF33ceff";
						nonRelativeNameAhead00 = "";
						nonRelativeGapChangeLastLapAhead00 = 0;
						nonRelativeLapDifferenceAhead00 = 0;
						nonRelativeLicenceColorAhead00 = "#FF8800A0";
						nonRelativeLicenceStringAhead00 = "R 0.0k";
						nonRelativeLicenceTextColorAhead00 = "Black";
						nonRelativeCarLogoPathAhead00 = "";
						nonRelativeTeamNameAhead00 = "";
						nonRelativeAbbrevNameAhead00 = "";
						nonRelativeInitialsAhead00 = "";

						nonRelativePositionInClassBehind00 = 0;
						nonRelativeLastLapTimeBehind00 = new TimeSpan(0, 0, 0);
						nonRelativeClassColorBehind00 = "#FF33ceff";
						nonRelativeNameBehind00 = "";
						nonRelativeGapChangeLastLapBehind00 = 0;
						nonRelativeLicenceColorBehind00 = "#FF8800A0";
						nonRelativeLicenceStringBehind00 = "R 0.0k";
						nonRelativeLicenceTextColorBehind00 = "Black";
						nonRelativeCarLogoPathBehind00 = "";
						nonRelativeTeamNameBehind00 = "";
						nonRelativeAbbrevNameBehind00 = "";
						nonRelativeInitialsBehind00 = "";

						// The neighbour ahead is at index position - 2 and the one behind at index
						// position in the player's class order.
						if (myPositionInClass > 1 && orderedLivePosition_MyClassList.Count >= myPositionInClass)
						{
							carAheadInClassCarIdx = orderedLivePosition_MyClassList[myPositionInClass - 2];

							nonRelativePositionInClassAhead00 = leaderboardPositionInClassDisplayed[carAheadInClassCarIdx];
							nonRelativeLastLapTimeAhead00 = leaderboardLastLapTime[carAheadInClassCarIdx];
							nonRelativeClassColorAhead00 = leaderboardClassColor[carAheadInClassCarIdx];
							nonRelativeNameAhead00 = leaderboardName[carAheadInClassCarIdx];
							nonRelativeGapChangeLastLapAhead00 = leaderboardGapChangeLastLap[carAheadInClassCarIdx].TotalSeconds;
							nonRelativeLapDifferenceAhead00 = leaderboardLapDifference[carAheadInClassCarIdx];
							nonRelativeLicenceColorAhead00 = leaderboardLicColor[carAheadInClassCarIdx];
							nonRelativeLicenceStringAhead00 = leaderboardLicString[carAheadInClassCarIdx];
							nonRelativeCarNumberInClassAhead00 = leaderboardCarNumber[carAheadInClassCarIdx];
							nonRelativeLicenceTextColorAhead00 = leaderboardLicTextColor[carAheadInClassCarIdx];
							nonRelativeCarLogoPathAhead00 = leaderboardCarLogoPath[carAheadInClassCarIdx];
							nonRelativeTeamNameAhead00 = leaderboardTeamName[carAheadInClassCarIdx];
							nonRelativeAbbrevNameAhead00 = leaderboardAbbrevName[carAheadInClassCarIdx];
							nonRelativeInitialsAhead00 = leaderboardInitials[carAheadInClassCarIdx];
						}

						if (myPositionInClass < opponentsClass.Count && orderedLivePosition_MyClassList.Count > myPositionInClass)
						{
							carBehindInClassCarIdx = orderedLivePosition_MyClassList[myPositionInClass];

							nonRelativePositionInClassBehind00 = leaderboardPositionInClassDisplayed[carBehindInClassCarIdx];
							nonRelativeLastLapTimeBehind00 = leaderboardLastLapTime[carBehindInClassCarIdx];
							nonRelativeClassColorBehind00 = leaderboardClassColor[carBehindInClassCarIdx];
							nonRelativeNameBehind00 = leaderboardName[carBehindInClassCarIdx];
							nonRelativeGapChangeLastLapBehind00 = leaderboardGapChangeLastLap[carBehindInClassCarIdx].TotalSeconds;
							nonRelativeLicenceColorBehind00 = leaderboardLicColor[carBehindInClassCarIdx];
							nonRelativeLicenceStringBehind00 = leaderboardLicString[carBehindInClassCarIdx];
							nonRelativeCarNumberInClassBehind00 = leaderboardCarNumber[carBehindInClassCarIdx];
							nonRelativeLicenceTextColorBehind00 = leaderboardLicTextColor[carBehindInClassCarIdx];
							nonRelativeCarLogoPathBehind00 = leaderboardCarLogoPath[carBehindInClassCarIdx];
							nonRelativeTeamNameBehind00 = leaderboardTeamName[carBehindInClassCarIdx];
							nonRelativeAbbrevNameBehind00 = leaderboardAbbrevName[carBehindInClassCarIdx];
							nonRelativeInitialsBehind00 = leaderboardInitials[carBehindInClassCarIdx];
						}

						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverAheadInClass_00_PositionInClass", this.GetType(), nonRelativePositionInClassAhead00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverAheadInClass_00_LastLapTime", this.GetType(), nonRelativeLastLapTimeAhead00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverAheadInClass_00_ClassColor", this.GetType(), nonRelativeClassColorAhead00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverAheadInClass_00_Name", this.GetType(), nonRelativeNameAhead00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverAheadInClass_00_GapChangeLastLap", this.GetType(), nonRelativeGapChangeLastLapAhead00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverAheadInClass_00_LicenceColor", this.GetType(), nonRelativeLicenceColorAhead00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverAheadInClass_00_LicenceString", this.GetType(), nonRelativeLicenceStringAhead00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverAheadInClass_00_LicenceTextColor", this.GetType(), nonRelativeLicenceTextColorAhead00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverAheadInClass_00_CarNumber", this.GetType(), nonRelativeCarNumberInClassAhead00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverAheadInClass_00_CarLogoPath", this.GetType(), nonRelativeCarLogoPathAhead00);
						// The ahead line colour uses its lap difference: blue at 0.5 or more, red
						// at -0.5 or less.
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverAheadInClass_00_LineColor", this.GetType(), (nonRelativeLapDifferenceAhead00 >= 0.5 ? "Blue" : nonRelativeLapDifferenceAhead00 <= -0.5 ? "Red" : "Transparent"));
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverAheadInClass_00_TeamName", this.GetType(), nonRelativeTeamNameAhead00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverAheadInClass_00_AbbrevName", this.GetType(), nonRelativeAbbrevNameAhead00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverAheadInClass_00_Initials", this.GetType(), nonRelativeInitialsAhead00);

						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverBehindInClass_00_PositionInClass", this.GetType(), nonRelativePositionInClassBehind00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverBehindInClass_00_LastLapTime", this.GetType(), nonRelativeLastLapTimeBehind00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverBehindInClass_00_ClassColor", this.GetType(), nonRelativeClassColorBehind00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverBehindInClass_00_Name", this.GetType(), nonRelativeNameBehind00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverBehindInClass_00_GapChangeLastLap", this.GetType(), nonRelativeGapChangeLastLapBehind00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverBehindInClass_00_LicenceColor", this.GetType(), nonRelativeLicenceColorBehind00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverBehindInClass_00_LicenceString", this.GetType(), nonRelativeLicenceStringBehind00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverBehindInClass_00_LicenceTextColor", this.GetType(), nonRelativeLicenceTextColorBehind00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverBehindInClass_00_CarNumber", this.GetType(), nonRelativeCarNumberInClassBehind00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverBehindInClass_00_CarLogoPath", this.GetType(), nonRelativeCarLogoPathBehind00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverBehindInClass_00_LineColor", this.GetType(), (nonRelativeGapChangeLastLapBehind00 >= 0.5 ? "Blue" : nonRelativeGapChangeLastLapBehind00 <= -0.5 ? "Red" : "Transparent"));
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverBehindInClass_00_TeamName", this.GetType(), nonRelativeTeamNameBehind00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverBehindInClass_00_AbbrevName", this.GetType(), nonRelativeAbbrevNameBehind00);
						pluginManager.SetPropertyValue("iRacing_NonRelativeDriverBehindInClass_00_Initials", this.GetType(), nonRelativeInitialsBehind00);
						Stopwatch_Stop(44);
					}
					#endregion

				}

				#region driverDatacommonTo1
				Stopwatch_Start(45);

				// Slot 45 times this loop.
				for (int i = 0; i < opponents.Count; ++i)
				{
					int carIdx = opponentsCarIdx[i];

					// Pit stops are timed only in session state 4. Opponents are matched to the
					// old list by position, so the old list must be at least as long.
					if (sessionState == 4 && opponents[i].IsConnected && opponentsOld.Count > i)
					{
						if (opponents[i].IsCarInPit && !opponentsOld[i].IsCarInPit)
						{
							leaderboardLastPitInTime[carIdx] = irData.Telemetry.SessionTime;
						}
						// Duration is session time at pit exit minus the recorded entry, rounded
						// to 0.1. Entry 1234.5 and exit 1262.8 give 28.3 s.
						if (leaderboardLastPitInTime[carIdx] != 0 && !opponents[i].IsCarInPit && opponentsOld[i].IsCarInPit)
						{
							leaderboardLastPitStopDuration[carIdx] = Math.Round(irData.Telemetry.SessionTime - leaderboardLastPitInTime[carIdx], 1);
						}
					}
				}
				Stopwatch_Stop(45);


				if (run10FPS)
				{
					Stopwatch_Start(46);
					for (int i = 0; i < opponents.Count; ++i)
					{
						int carIdx = opponentsCarIdx[i];

						// Slot 46 times the tracker loop. Cars sit on a circle centred at (139,
						// 139), with radius 97.5 on track and 80 in the pit.
						double trackerRadius = (leaderboardIsInPit[carIdx] == true) ? 80 : 97.5;

						// The angle is (fraction + 0.5) x 2π. Fraction 0 gives top 41.5, left 139,
						// the top of the circle. Fraction 0.25 gives top 139, left 236.5. A
						// position of -1 lands at the top, like 0.
						double leaderboardTrackerTopValue = 139 + trackerRadius * Math.Cos(((Convert.ToDouble(leaderboardTrackPositionPercent[carIdx])) + 0.5) * 2 * 3.141592);
						double leaderboardTrackerLeftValue = 139 - trackerRadius * Math.Sin(((Convert.ToDouble(leaderboardTrackPositionPercent[carIdx])) + 0.5) * 2 * 3.141592);

						int leaderboardTrackerSizeValue = (leaderboardIsInPit[carIdx] == true) ? 16 : 22;
						int leaderboardTrackerFontSizeValue = (leaderboardIsInPit[carIdx] == true) ? 8 : 11;

						pluginManager.SetPropertyValue("iRacing_Leaderboard_Driver_" + string.Format("{0:00}", i) + "_TrackerTopValue", this.GetType(), leaderboardTrackerTopValue);
						pluginManager.SetPropertyValue("iRacing_Leaderboard_Driver_" + string.Format("{0:00}", i) + "_TrackerLeftValue", this.GetType(), leaderboardTrackerLeftValue);
						pluginManager.SetPropertyValue("iRacing_Leaderboard_Driver_" + string.Format("{0:00}", i) + "_TrackerLapperTopValue", this.GetType(), leaderboardTrackerTopValue - 9);
						pluginManager.SetPropertyValue("iRacing_Leaderboard_Driver_" + string.Format("{0:00}", i) + "_TrackerLapperLeftValue", this.GetType(), leaderboardTrackerLeftValue - 9);
						pluginManager.SetPropertyValue("iRacing_Leaderboard_Driver_" + string.Format("{0:00}", i) + "_TrackerSizeValue", this.GetType(), leaderboardTrackerSizeValue);
						pluginManager.SetPropertyValue("iRacing_Leaderboard_Driver_" + string.Format("{0:00}", i) + "_TrackerFontSizeValue", this.GetType(), leaderboardTrackerFontSizeValue);
						// Tracker properties are numbered by list position, not by car index.
						pluginManager.SetPropertyValue("iRacing_Leaderboard_Driver_" + string.Format("{0:00}", i) + "_TrackerVisible", this.GetType(), leaderboardIsConnected[carIdx]);
						pluginManager.SetPropertyValue("iRacing_Leaderboard_Driver_" + string.Format("{0:00}", i) + "_TrackerPositionInClass", this.GetType(), leaderboardPositionInClassDisplayed[carIdx]);
						// Red marks a car with more covered distance by half a lap or more, blue
						// one with less.
						pluginManager.SetPropertyValue("iRacing_Leaderboard_Driver_" + string.Format("{0:00}", i) + "_TrackerLapperColor", this.GetType(), (leaderboardLapDifference[carIdx] < -0.5 ? "Tracker Lapper Light Red" : leaderboardLapDifference[carIdx] > 0.5 ? "Tracker Lapper Light Blue" : ""));
						// The lapper ring shows only in a started race, for connected cars out of
						// the pit, more than half a lap apart.
						bool visibility = isRace && sessionState > 1 && leaderboardIsConnected[carIdx] && !leaderboardIsInPit[carIdx] && (leaderboardLapDifference[carIdx] < -0.5 || leaderboardLapDifference[carIdx] > 0.5);
						pluginManager.SetPropertyValue("iRacing_Leaderboard_Driver_" + string.Format("{0:00}", i) + "_TrackerLapperColorVisible", this.GetType(), visibility);
					}

					Stopwatch_Stop(46);
				}
				#endregion
				#region OvearallBest1FPS
				if (run1FPS)
				{
					Stopwatch_Start(47);

					for (int i = 0; i < opponents.Count; ++i)
					{
						int carIdx = opponentsCarIdx[i];

						// Slot 47 times this loop. The overall fastest lap is the smallest
						// non-zero best. It is not reset here.
						if (leaderboardBestLapTime[carIdx].TotalSeconds != 0)
						{
							if (sessionOverallFastestLapTime.TotalSeconds == 0 || leaderboardBestLapTime[carIdx] < sessionOverallFastestLapTime)
							{
								sessionOverallFastestLapTime = leaderboardBestLapTime[carIdx];
							}
						}
					}
					pluginManager.SetPropertyValue("iRacing_Session_OverallBestLapTime", this.GetType(), Extensions.ToShortForm(sessionOverallFastestLapTime, false));
					Stopwatch_Stop(47);
				}
				#endregion
				#region PlayerBestLap1FPS
				if (run1FPS)
				{
					Stopwatch_Start(48);

					// Slot 48 times this loop. The same minimum is kept over cars in the player's
					// class.
					for (int i = 0; i < opponentsClass.Count; ++i)
					{
						int carIdx = opponentsInClassCarIdx[i];

						if (leaderboardBestLapTime[carIdx].TotalSeconds != 0)
						{
							if (sessionMyClassFastestLapTime.TotalSeconds == 0 || leaderboardBestLapTime[carIdx] < sessionMyClassFastestLapTime)
							{
								sessionMyClassFastestLapTime = leaderboardBestLapTime[carIdx];
							}
						}
					}
					pluginManager.SetPropertyValue("iRacing_Session_PlayerClassBestLapTime", this.GetType(), Extensions.ToShortForm(sessionMyClassFastestLapTime, false));
					Stopwatch_Stop(48);
				}
				#endregion

				#region Leaderboard
				Stopwatch_Stop(29);
				Stopwatch_Start(49);
				// Slot 49 times the leaderboard. The 1-per-second flag stays set until the next
				// 10-per-second run applies it, so static values refresh at the first fast run
				// after it.
				if (run10FPS)
				{
					updateSLBFastPropDictionnaries = true;
				}
				if (run1FPS)
				{
					updateSLBSlowPropDictionnaries = true;
				}
				if (updateSLBFastPropDictionnaries)
				{
					// The class toggle switches the standings board between the whole field and
					// the player's class.
					int LB_DriverCount = leaderboardClassToggle ? opponents.Count : opponentsClass.Count;
					int LB_PlayerPosition = leaderboardClassToggle ? myPosition : myPositionInClass;
					List<int> LB_IndexList = leaderboardClassToggle ? orderedLeaderboardLivePositionOnTrackList : orderedLivePosition_MyClassList;

					if (updateSLBSlowPropDictionnaries)
					{
						// Stored rows are reset before static values are rewritten, so rows not
						// written this run do not keep stale drivers.
						Reset_SLBPropsDictionnaries();
					}

					for (int i = 0; i < LB_DriverCount; ++i)
					{
						//On détermine l'index du driver en cours, en fonction du livepostion (si activé), du type de layout et de l'index dans la liste
						int carIdx;
						// Live order is used when available. Otherwise the host's list order is
						// used.
						if (useLivePosition && LB_IndexList.Count > i)
						{
							carIdx = LB_IndexList[i];
						}
						else
						{
							carIdx = leaderboardClassToggle ? opponentsCarIdx[i] : opponentsInClassCarIdx[i];
						}

						//On détermine la position affichée
						int dispPosition = 0;
						// With 20 or fewer cars, the first five rows, or the player in the top 13
						// or the toggle off, rows show in order up to 20. Rows given no position
						// write to key 0.
						if (!(LB_DriverCount > 20 && i >= 5) || ((LB_PlayerPosition <= (20 - 7)) || !leaderboardPositionToggle) && (i < 20))
						{
							dispPosition = (i + 1);
							SLB_Top15DividerVisible = false;
						}
						// Example with 30 cars, the player 18th and the toggle on: the start index
						// is i - 4. Rows 1-5 hold the leaders, and rows 6-20 hold cars 11-25 with
						// the player in row 13. If the player is 28th, 5 is added so the player
						// lands in row 18.
						int startIndex = (i + 1 - LB_PlayerPosition + (20 - 7) + Math.Max(0, 7 - (LB_DriverCount - LB_PlayerPosition)));
						if (LB_DriverCount > 20 && startIndex > 5 && ((LB_PlayerPosition > (20 - 7)) && leaderboardPositionToggle && (i > LB_PlayerPosition - 16)))
						{
							dispPosition = startIndex;
							SLB_Top15DividerVisible = true;
						}

						//StaticValues
						if (updateSLBSlowPropDictionnaries)
						{
							// Static row values are written only on slow refreshes. Gap and
							// interval below are written on every fast run.
							lBSLB_ClassColor[dispPosition] = leaderboardClassColor[carIdx];
							lBSLB_LicColor[dispPosition] = leaderboardLicColor[carIdx];
							lBSLB_LicString[dispPosition] = leaderboardLicString[carIdx];
							lBSLB_LastLapTime[dispPosition] = leaderboardLastLapTime[carIdx];
							lBSLB_LastLapColor[dispPosition] = leaderboardLastLapColor[carIdx];
							lBSLB_CarNumber[dispPosition] = leaderboardCarNumber[carIdx];
							lBSLB_Name[dispPosition] = leaderboardName[carIdx] ?? "";
							lBSLB_IsInPit[dispPosition] = leaderboardIsInPit[carIdx];
							lBSLB_BestLapTime[dispPosition] = leaderboardBestLapTime[carIdx];
							lBSLB_GapChangeLastLap[dispPosition] = leaderboardGapChangeLastLap[carIdx];
							lBSLB_PositionInClassDisplayed[dispPosition] = leaderboardPositionInClassDisplayed[carIdx];
							lBSLB_StintLength[dispPosition] = leaderboardStintLength[carIdx];
							lBSLB_PositionInClassGain[dispPosition] = leaderboardPositionInClassGain[carIdx];
							lBSLB_PositionInClassGainColor[dispPosition] = leaderboardPositionInClassGainColor[carIdx];
							lBSLB_IRGainEstimation[dispPosition] = leaderboardIRGainEstimation[carIdx];
							lBSLB_DeltaToBest[dispPosition] = leaderboardDeltaToBest[carIdx];
							lBSLB_LicTextColor[dispPosition] = leaderboardLicTextColor[carIdx];
							lBSLB_CarLogoPath[dispPosition] = leaderboardCarLogoPath[carIdx];
							if (leaderboardLastPitStopDuration.ContainsKey(carIdx))
							{
								lBSLB_LastPitStopDuration[dispPosition] = leaderboardLastPitStopDuration[carIdx];
							}
							else
							{
								lBSLB_LastPitStopDuration[dispPosition] = default_LastPitStopDuration;
							}
						}


						//Variables dynamiques
						lBSLB_GapToLeaderString[dispPosition] = leaderboardGapToLeaderString[carIdx];

						// Rows keyed by display position 0 absorb cars that are not shown.
						lBSLB_Interval[dispPosition] = leaderboardInterval[carIdx];
					}

					// Relative slots follow their own class toggle, independent of the standings
					// board.
					RLBCurrentopponentsAheadCarIdx = leaderboardClassToggleRelative ? opponentsAheadCarIdx : opponentsAheadInClassCarIdx;
					RLBCurrentopponentsBehindCarIdx = leaderboardClassToggleRelative ? opponentsBehindCarIdx : opponentsBehindInClassCarIdx;


					for (int i = 0; i < opponents.Count; ++i)
					{
						//On détermine l'index du driver en cours, en fonction du livepostion (si activé)
						int carIdx;
						// The full-field list uses live overall order when available, else host
						// order.
						if (useLivePosition && orderedLeaderboardLivePositionOnTrackList.Count > i)
						{
							carIdx = orderedLeaderboardLivePositionOnTrackList[i];
						}
						else
						{
							carIdx = opponentsCarIdx[i];
						}

						if (updateSLBSlowPropDictionnaries)
						{
							//StaticValues
							lBDriver_ClassColor[i] = leaderboardClassColor[carIdx];
							lBDriver_LicColor[i] = leaderboardLicColor[carIdx];
							lBDriver_SafetyRating[i] = leaderboardSafetyRating[carIdx];
							lBDriver_IRating[i] = leaderboardIRating[carIdx];
							lBDriver_LicString[i] = leaderboardLicString[carIdx];
							lBDriver_CarName[i] = leaderboardCarName[carIdx];
							lBDriver_LastLapTime[i] = leaderboardLastLapTime[carIdx];
							lBDriver_CarNumber[i] = leaderboardCarNumber[carIdx];
							lBDriver_Name[i] = leaderboardName[carIdx];
							lBDriver_IsInPit[i] = leaderboardIsInPit[carIdx];
							lBDriver_IsConnected[i] = leaderboardIsConnected[carIdx];
							lBDriver_BestLapTime[i] = leaderboardBestLapTime[carIdx];
							lBDriver_GapChangeLastLap[i] = leaderboardGapChangeLastLap[carIdx];
							lBDriver_PositionInClassDisplayed[i] = leaderboardPositionInClassDisplayed[carIdx];
							lBDriver_StintLength[i] = leaderboardStintLength[carIdx];
							lBDriver_ClubName[i] = leaderboardClubName[carIdx];
							lBDriver_TeamName[i] = leaderboardTeamName[carIdx];
							lBDriver_AbbrevName[i] = leaderboardAbbrevName[carIdx];
							lBDriver_Initials[i] = leaderboardInitials[carIdx];
							lBDriver_LapDifference[i] = leaderboardLapDifference[carIdx];
							lBDriver_CurrentLap[i] = leaderboardCurrentLap[carIdx];
							//Static values On Req
							lBDriver_DeltaToBest[i] = leaderboardDeltaToBest[carIdx];
							lBDriver_PositionInClassGain[i] = leaderboardPositionInClassGain[carIdx];
							lBDriver_PositionInClassGainColor[i] = leaderboardPositionInClassGainColor[carIdx];
							lBDriver_IRGainEstimation[i] = leaderboardIRGainEstimation[carIdx];
							if (leaderboardLastPitStopDuration.ContainsKey(carIdx))
							{
								lBDriver_LastPitStopDuration[i] = leaderboardLastPitStopDuration[carIdx];
							}
							else
							{
								lBDriver_LastPitStopDuration[i] = default_LastPitStopDuration;
							}
						}
						//Variables dynamiques
						lBDriver_GapToLeader[i] = leaderboardGapToLeader[carIdx];
						lBDriver_GapToLeaderString[i] = leaderboardGapToLeaderString[carIdx];
						lBDriver_Interval[i] = leaderboardInterval[carIdx];

					}
					for (int i = 0; i < opponentsClass.Count; ++i)
					{
						//On détermine l'index du driver en cours, en fonction du livepostion (si activé)
						int carIdx;
						// The class list uses the player's class live order when available.
						if (useLivePosition && orderedLivePosition_MyClassList.Count > i)
						{
							carIdx = orderedLivePosition_MyClassList[i];
						}
						else
						{
							carIdx = opponentsInClassCarIdx[i];
						}

						if (updateSLBSlowPropDictionnaries)
						{
							//StaticValues
							lBClass_ClassColor[i] = leaderboardClassColor[carIdx];
							lBClass_LicColor[i] = leaderboardLicColor[carIdx];
							lBClass_SafetyRating[i] = leaderboardSafetyRating[carIdx];
							lBClass_IRating[i] = leaderboardIRating[carIdx];
							lBClass_LicString[i] = leaderboardLicString[carIdx];
							lBClass_CarName[i] = leaderboardCarName[carIdx];
							lBClass_LastLapTime[i] = leaderboardLastLapTime[carIdx];
							lBClass_CarNumber[i] = leaderboardCarNumber[carIdx];
							lBClass_Name[i] = leaderboardName[carIdx];
							lBClass_IsInPit[i] = leaderboardIsInPit[carIdx];
							lBClass_IsConnected[i] = leaderboardIsConnected[carIdx];
							lBClass_BestLapTime[i] = leaderboardBestLapTime[carIdx];
							lBClass_GapChangeLastLap[i] = leaderboardGapChangeLastLap[carIdx];
							lBClass_PositionInClassDisplayed[i] = leaderboardPositionInClassDisplayed[carIdx];
							lBClass_StintLength[i] = leaderboardStintLength[carIdx];
							lBClass_ClubName[i] = leaderboardClubName[carIdx];
							lBClass_TeamName[i] = leaderboardTeamName[carIdx];
							lBClass_AbbrevName[i] = leaderboardAbbrevName[carIdx];
							lBClass_Initials[i] = leaderboardInitials[carIdx];
							//Static values On Req
							lBClass_DeltaToBest[i] = leaderboardDeltaToBest[carIdx];
							lBClass_PositionInClassGain[i] = leaderboardPositionInClassGain[carIdx];
							lBClass_PositionInClassGainColor[i] = leaderboardPositionInClassGainColor[carIdx];
							lBClass_IRGainEstimation[i] = leaderboardIRGainEstimation[carIdx];
							if (leaderboardLastPitStopDuration.ContainsKey(carIdx))
							{
								lBClass_LastPitStopDuration[i] = leaderboardLastPitStopDuration[carIdx];
							}
							else
							{
								lBClass_LastPitStopDuration[i] = default_LastPitStopDuration;
							}
						}
						//Variables dynamiques
						lBClass_GapToLeader[i] = leaderboardGapToLeader[carIdx];
						lBClass_GapToLeaderString[i] = leaderboardGapToLeaderString[carIdx];
						lBClass_Interval[i] = leaderboardInterval[carIdx];
					}
					// Both flags are cleared together once the rows are rebuilt.
					updateSLBSlowPropDictionnaries = false;
					updateSLBFastPropDictionnaries = false;
				}
				Stopwatch_Stop(49);
				#endregion
				#region ExecutionChrono
				// End times are stamped after all work, so each gate interval measures from the
				// end of its last run. A slow frame therefore delays the next gated run.
				if (run1FPS)
				{
					endTime1FPS = DateTime.Now.Ticks;
				}
				if (run5FPS)
				{
					endTime5FPS = DateTime.Now.Ticks;
				}
				if (run10FPS)
				{
					endTime10FPS = DateTime.Now.Ticks;
				}
				if (runEvery5Sec)
				{
					endTime5Sec = DateTime.Now.Ticks;
				}
				#endregion
				Stopwatch_Stop(0);
				// Reads the latest slot-0 timing. It is 0 until that slot has a reading.
				lastExecutionTime = stopwatch_List.ContainsKey(0) ? stopwatch_List[0].Last() : 0;
			}
		}
	}
}
#endregion
