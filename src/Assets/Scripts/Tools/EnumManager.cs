/*
 * Maps text to enum values: book types match case-insensitively and unknown text gives TK, while
 * message types must match exactly and anything else gives Other.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnumManager: Singleton<EnumManager>
{

    public BookType GetBookTypeByString(string value)
    {
        BookType bt = BookType.TK;
        // Lower-casing first lets TKA and tka both map to TKA.
        switch (value.ToLower())
        {
            case "tk": bt = BookType.TK; break;
            case "tka": bt = BookType.TKA; break;
            case "dictionary": bt = BookType.DICTIONARY; break;
            default:break;


        }
        return bt;
    }
    public MyMessageType GetMessageTypeByString(string value)
    {
        MyMessageType bt = MyMessageType.Other;
        switch (value)
        {
            
            case "JoinGame": bt = MyMessageType.JoinGame; break;
            case "Other": bt= MyMessageType.Other; break;


            default: break;

         
        }
        return bt;
    }
   
}
