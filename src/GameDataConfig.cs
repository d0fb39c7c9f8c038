/*
 * Serializable holder of tuning values for items, coins, bonuses, the forced shield and rounds,
 * each kept as a string, so every consumer must parse a value before using it as a number. Because
 * the class is marked System.Serializable and has public fields, Unity's serializer and
 * JsonUtility can fill it field by field, and a field absent from the source stays null.
 */
using UnityEngine;

[System.Serializable]
public class GameDataConfig
{

    /// <summary>
    /// Most groups follow an initial, limit and step pattern: delays have a minimal bound, and
    /// speeds and percentages have a maximal one.
    /// </summary>
    public string DELAY_ITEM_INITIAL;
    public string DELAY_ITEM_MINIMAL;
    public string DELAY_ITEM_DELTA;
    public string DELAY_ITEM_STEP;

    public string SPEED_ITEM_INITIAL;
    public string SPEED_ITEM_MAXIMAL;
    public string SPEED_ITEM_STEP;

    public string PERCENT_ITEM_DOWN_INITIAL;
    public string PERCENT_ITEM_DOWN_MAXIMAL;
    public string PERCENT_ITEM_DOWN_STEP;
    public string FIRST_ITEM_DOWN;

    public string PERCENT_ITEM_INDESTRUCTIBLE_INITIAL;
    public string PERCENT_ITEM_INDESTRUCTIBLE_MAXIMAL;
    public string PERCENT_ITEM_INDESTRUCTIBLE_STEP;
    public string FIRST_ITEM_INDESTRUCTIBLE;

    public string DELAY_COIN_INITIAL;
    public string DELAY_COIN_MINIMAL;
    public string DELAY_COIN_DELTA;
    public string DELAY_COIN_STEP;

    public string SPEED_COIN_INITIAL;
    public string SPEED_COIN_MAXIMAL;
    public string SPEED_COIN_STEP;

    public string NUM_ITEM_TO_CREATE_BONUS;
    public string PERCENT_TO_CREATE_BONUS;
    public string SPEED_BONUS_INITIAL;
    public string SPEED_BONUS_MAXIMAL;
    public string SPEED_BONUS_STEP;

    public string ITEM_MODE_FIRST_LAUNCH;
    public string ITEM_MODE_STEP_LAUNCH_MIN;
    public string ITEM_MODE_STEP_LAUNCH_MAX;
    public string PROBA_COINS_2;
    public string FORCED_SHIELD_ROUND;
    public string FORCED_SHIELD_REGENERATE_DURATION;

    public string GAMES_BEFORE_STARTERPACK;

    /// <summary>
    /// ROUND_1 through ROUND_20 are twenty separate string fields rather than an array, so each
    /// round is addressed by its field name.
    /// </summary>
    public string ROUND_1;

    public string ROUND_2;

    public string ROUND_3;

    public string ROUND_4;

    public string ROUND_5;

    public string ROUND_6;

    public string ROUND_7;

    public string ROUND_8;

    public string ROUND_9;

    public string ROUND_10;

    public string ROUND_11;

    public string ROUND_12;

    public string ROUND_13;

    public string ROUND_14;

    public string ROUND_15;

    public string ROUND_16;

    public string ROUND_17;

    public string ROUND_18;

    public string ROUND_19;

    public string ROUND_20;


}
