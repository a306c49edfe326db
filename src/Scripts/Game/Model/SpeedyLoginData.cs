/*
 * Two message shapes for quick login. The first is a school tree of teachers, their classes and
 * their students with cards, walked top-down by FindTeacher, FindClass and FindStudent. The second
 * is a sign-in package with a code plus teacher and student strings. Each finder matches one field
 * exactly and returns null on no match.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 快捷登录时，两个包的格式
/// </summary>
public class SpeedyLoginData
{
    [System.Serializable]
    public class School
    {
        [System.Serializable]
        public class SchoolData
        {
            [System.Serializable]
            public class Teacher
            {
                [System.Serializable]
                public class Class
                {
                    [System.Serializable]
                    public class Student
                    {
                        /// <summary>
                        /// Same three fields as LoginData's CardObj, but a separate type.
                        /// </summary>
                        [System.Serializable]
                        public class Card
                        {
                            public string id;
                            public string endtime;
                            public string timeleft;
                        }
                        public string account;
                        public string username;
                        public string engname;
                        public string avatar;
                        public List<Card> card;
                    }
                    public string classname;
                    public List<Student> student;
                    /// <summary>
                    /// Exact, case-sensitive account match; null if absent, throws if the class
                    /// lists the account twice.
                    /// </summary>
                    public Student FindStudent(string acc)
                    {
                        return student.Where(s => s.account == acc).SingleOrDefault();
                    }
                }
                public string account;
                public string username;
                public string serialnumber;
                public string avatar;
                public List<Class> classes;
                /// <summary>
                /// Keyed by classname rather than an id, so two classes with the same name make it
                /// throw.
                /// </summary>
                public Class FindClass(string cla)
                {
                    return classes.Where(c => c.classname == cla).SingleOrDefault();
                }
            }
            public string account;
            public string username;
            public string type;
            public List<Teacher> teacher;
            /// <summary>
            /// Start of the chain FindTeacher(t).FindClass(c).FindStudent(s); each step returns
            /// null on a miss, so the next call throws NullReferenceException.
            /// </summary>
            public Teacher FindTeacher(string acc)
            {
                return teacher.Where(t => t.account == acc).SingleOrDefault();
            }
        }
        public SchoolData data;
    }
    [System.Serializable]
    public class SignIn
    {
        [System.Serializable]
        public class SentPackage
        {
            public int code;
            public string teacher;
            public string student;
        }
        /// <summary>
        /// Wraps the sent package under a message field.
        /// </summary>
        public SentPackage message;
    }
}
