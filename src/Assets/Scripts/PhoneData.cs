/*
 * Serializable holder for account, profile and phone fields plus a list of card records.
 */
using System.Collections.Generic;

[System.Serializable]
public class PhoneData
{
    public string account;
    public string username;
    public string avatar;
    public string type;
    public string phone;
    public string serialnumber;
    public List<LoginData.DataObj.CardObj> card;
    public string school;
}
