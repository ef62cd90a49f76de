// Stand-in for the Unibill billing SDK, as far as the game uses it: the virtual currency balances Unibill keeps
// on the device (credit and debit). Balances are kept in PlayerPrefs.
using UnityEngine;

public static partial class Unibiller
{
    static string Key(string currencyId)
    {
        return "Unibill currency " + currencyId;
    }

    static decimal Balance(string currencyId)
    {
        decimal balance;
        return decimal.TryParse(PlayerPrefs.GetString(Key(currencyId), "0"), System.Globalization.NumberStyles.Number,
            System.Globalization.CultureInfo.InvariantCulture, out balance) ? balance : 0m;
    }

    public static void CreditBalance(string currencyId, decimal amount)
    {
        SetBalance(currencyId, Balance(currencyId) + amount);
    }

    /// <summary>Takes the amount if the balance covers it; false (and nothing taken) otherwise.</summary>
    public static bool DebitBalance(string currencyId, decimal amount)
    {
        decimal balance = Balance(currencyId);
        if (balance < amount) return false;
        SetBalance(currencyId, balance - amount);
        return true;
    }

    static void SetBalance(string currencyId, decimal balance)
    {
        PlayerPrefs.SetString(Key(currencyId), balance.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }
}
