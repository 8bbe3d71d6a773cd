/*
 * Turns raw config entries into typed values and reads them back by key. ValueTransform receives a
 * key and its raw value and, for the eleven keys listed below, converts the value into an int, an
 * ObjectValue<Article>, a Money or a List<Money>. Any other key, or a null key, passes the value
 * through unchanged. Each static getter reads one key through DataHelper.GetConfigValue, asking
 * for the same type that ValueTransform yields for that key, so the two must be kept in step when
 * either changes.
 */
using System.Collections.Generic;

public class ConfigValue:CModel
{
    private const string MAX_STAMINA = "MAX_STAMINA";
    private const string BUY_STAMINA_COST = "BUY_STAMINA_COST";
    private const string EXCHANGE_STAMINA_COST = "EXCHANGE_STAMINA_COST";
    private const string STAMINA_RECOVER_RATE = "STAMINA_RECOVER_RATE";
    private const string STAMINA_RECOVER_VALUE = "STAMINA_RECOVER_VALUE";
    private const string EXCHANGE_ARENA_COST = "EXCHANGE_ARENA_COST";
    private const string EXCHANGE_BATTLE_REVIVE_COST = "EXCHANGE_BATTLE_REVIVE_COST";
    private const string BUY_ARENA_COST = "BUY_ARENA_COST";
    private const string BUY_REVIVE_COST = "BUY_REVIVE_COST";
    private const string SUMMON_COST = "SUMMON_COST";
    private const string ARENA_RECOVER_RATE = "ARENA_RECOVER_RATE";
    /// <summary>
    /// Maps each config key to a case number in the ValueTransform switch; it is built on the first
    /// call with a non-null key and reused afterwards.
    /// </summary>
    static Dictionary<string, int> keyDict;
    public static object ValueTransform(string key, object val)
    {
        if(null != key)
        {
            if(null == keyDict)
            {
                keyDict = new Dictionary<string, int>(11);
                keyDict.Add(STAMINA_RECOVER_VALUE,0);
				keyDict.Add(STAMINA_RECOVER_RATE,1);
				keyDict.Add(MAX_STAMINA,2);
				keyDict.Add(EXCHANGE_STAMINA_COST,3);
				keyDict.Add(EXCHANGE_ARENA_COST,4);
				keyDict.Add(EXCHANGE_BATTLE_REVIVE_COST,5);
				keyDict.Add(BUY_STAMINA_COST,6);
				keyDict.Add(BUY_ARENA_COST,7);
				keyDict.Add(BUY_REVIVE_COST,8);
				keyDict.Add(SUMMON_COST,9);
				keyDict.Add(ARENA_RECOVER_RATE,10);
            }

            int index;

            // A key missing from keyDict skips the switch and falls through to returning val as it
            // came in.
            if(keyDict.TryGetValue(key,out index))
            {
                int[] intArr;
                ObjectValue<Article> ovArticle;
                switch(index)
                {
                // Plain integer keys: Convert.ToInt32 accepts boxed numbers or numeric strings,
                // and a null val gives 0.
                case 0:
                case 1:
                case 2:
                    return System.Convert.ToInt32(val);

                // Exchange costs are written 'articleId|count', so '3|5' gives the Article with id
                // 3 and a value of 5.
                case 3:
                    intArr = FieldTransform.IntArrayTransform(val.ToString(),FieldTransform.SEPARATE_VERTICAL_BAR);
                    ovArticle = new ObjectValue<Article>();
                    ovArticle.obj = DataHelper.GetArticle(intArr[0]);
                    ovArticle.value = intArr[1];
                    return ovArticle;

                case 4:
                    intArr = FieldTransform.IntArrayTransform(val.ToString(),FieldTransform.SEPARATE_VERTICAL_BAR);
                    ovArticle = new ObjectValue<Article>();
                    ovArticle.obj = DataHelper.GetArticle(intArr[0]);
                    ovArticle.value = intArr[1];
                    return ovArticle;

                case 5:
                    intArr = FieldTransform.IntArrayTransform(val.ToString(),FieldTransform.SEPARATE_VERTICAL_BAR);
                    ovArticle = new ObjectValue<Article>();
                    ovArticle.obj = DataHelper.GetArticle(intArr[0]);
                    ovArticle.value = intArr[1];
                    return ovArticle;

                // Buy costs are 'currencyId|amount' strings parsed by MoneyTransform, which
                // returns null when fewer than two numbers are present.
                case 6:
                    return FieldTransform.MoneyTransform(val.ToString());

                case 7:
                    return FieldTransform.MoneyTransform(val.ToString());

                case 8:
                    return FieldTransform.MoneyTransform(val.ToString());

                // The summon cost is a semicolon list of Money pairs, so '1|100;2|50' gives two
                // entries, each built by MoneyTransform.
                case 9:
                    return FieldTransform.MoniesTransform(val.ToString());

                case 10:
                    return System.Convert.ToInt32(val);

                }
            }
        }

        return val;
    }

    public static int GetMaxStamina()
    {
        return DataHelper.GetConfigValue<int>(MAX_STAMINA);
    }

    public static int GetStaminaRecoverRate()
    {
        return DataHelper.GetConfigValue<int>(STAMINA_RECOVER_RATE);
    }

    public static int GetStaminaRecoverPoint()
    {
        return DataHelper.GetConfigValue<int>(STAMINA_RECOVER_VALUE);
    }

    public static Money GetStaminaCost()
    {
        return DataHelper.GetConfigValue<Money>(BUY_STAMINA_COST);
    }

    public static ObjectValue<Article> GetExchangeStaminaCost()
    {
        return DataHelper.GetConfigValue<ObjectValue<Article>>(EXCHANGE_STAMINA_COST);
    }

    public static List<Money> GetSummonCost()
    {
        return DataHelper.GetConfigValue<List<Money>>(SUMMON_COST);
    }

    public static Money GetBuyArenaCost()
    {
        return DataHelper.GetConfigValue<Money>(BUY_ARENA_COST);
    }

    public static ObjectValue<Article> GetExchangeArenaCost()
    {
        return DataHelper.GetConfigValue<ObjectValue<Article>>(EXCHANGE_ARENA_COST);
    }

    public static Money GetBuyReviveCost()
    {
        return DataHelper.GetConfigValue<Money>(BUY_REVIVE_COST);
    }

    public static ObjectValue<Article> GetExchangeBattleReviveCost()
    {
        return DataHelper.GetConfigValue<ObjectValue<Article>>(EXCHANGE_BATTLE_REVIVE_COST);
    }

    public static int GetArenaRecoverRate()
    {
        return DataHelper.GetConfigValue<int>(ARENA_RECOVER_RATE);
    }

}
