/*
 * Shape of the login response: a data object with account details, cards, school, classmates and
 * classes, plus an error id and message. Card finds a card by course id.
 */
using System.Collections.Generic;
using System.Linq;
//登录接口返回数据结构方法
[System.Serializable]
public class LoginData
{
     [System.Serializable]
    public class DataObj
    {
        [System.Serializable]
        public class CardObj
        {
            public string id;
            public string endtime;
            public string timeleft;
        };
        [System.Serializable]
        public class Classmate
        {
            public string account;
            public string username;
            public string avatar;
        }
        [System.Serializable]
        public class Classes
        {
            public string classname;
            [System.Serializable]
            public class Student
            {
                public string account;
                public string username;
                public string avatar;
            }
            public List<Student> student;
        }
        public string account;
        public string username;
        public string type;
        public string phone;
        public string avatar;
        public List<CardObj> card;
        public string school;
        public List<Classmate> classmate;
        public List<Classes> classes;
        public string seriaInumber;

        /// <summary>
        /// Matches card entries whose id equals pCourseId; returns null on no match, throws
        /// InvalidOperationException if two cards share the id, and throws ArgumentNullException if
        /// card is null.
        /// </summary>
        public CardObj Card(string pCourseId)
        {
            var temp = card.Where(obj => obj.id == pCourseId).SingleOrDefault();
            return temp;
        }

    }
    [System.Serializable]
    public struct ErrorInfoStruct
    {
        public int errorid;
        public string error;
    };
    public DataObj data;
    /// <summary>
    /// errorinfo is a struct, so it is never null; when it is not filled, errorid is 0 and error is
    /// null.
    /// </summary>
    public ErrorInfoStruct errorinfo;
}
