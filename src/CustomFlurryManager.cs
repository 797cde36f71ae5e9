/*
 * Sends analytics events through FlurryBinding by mapping sports and other game events to event
 * name strings. Each FLURRY_EVENTS value is used as an index into flurryEventsID, so the enum
 * order and the array order have to match.
 */
using UnityEngine;

public enum FLURRY_EVENTS {
    event100Meter,
    eventLongJump,
    event110meter,
    eventJavelinThrow,
    event50Freestyle,
    eventWeightLifting,
    singleplayerChampionship,
    multiplayerGame
}

public class CustomFlurryManager {
    public static string[] flurryEventsID = { "100_metres", "longJump", "110_hurdles", "javelineThrow", "50_freestyle", "weightlifting", 
                                              "singleplayerChampionship",  "multiplayerGame"};

    public static void SaveEvent(Game.SportType _sportType) {
        string flurryEvent = "none";

        // event100meterSwim is logged under the 50_freestyle name. A sport type not listed here is
        // logged as none.
        switch(_sportType) {
            case Game.SportType.event100meterRace:
                flurryEvent = flurryEventsID[(int) FLURRY_EVENTS.event100Meter];
                break;
            case Game.SportType.event100meterSwim:
                flurryEvent = flurryEventsID[(int) FLURRY_EVENTS.event50Freestyle];
                break;
            case Game.SportType.event110meterHurdles:
                flurryEvent = flurryEventsID[(int) FLURRY_EVENTS.event110meter];
                break;
            case Game.SportType.eventJavelinThrow:
                flurryEvent = flurryEventsID[(int) FLURRY_EVENTS.eventJavelinThrow];
                break;
            case Game.SportType.eventLongJump:
                flurryEvent = flurryEventsID[(int) FLURRY_EVENTS.eventLongJump];
                break;
            case Game.SportType.eventWeightLifting:
                flurryEvent = flurryEventsID[(int) FLURRY_EVENTS.eventWeightLifting];
                break;
        }
        FlurryBinding.logEvent(flurryEvent, false);
    }

    public static void SaveEvent(FLURRY_EVENTS _eventTosave) {
        // The enum is cast straight to an array index, so a value past the end of flurryEventsID
        // throws.
        FlurryBinding.logEvent(flurryEventsID[(int) _eventTosave], false);
    }
}
