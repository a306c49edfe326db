/*
 * Serializable course catalogue: courses list books by version with the grades they cover, plus a
 * version-to-name table and test papers by year and regions.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class CourseData
{
    [Serializable]
    public struct CoursesStruct
    {
        public string courseid;
        public string coursename;
        public float classtime;
        public List<BookStruct> books;
        [Serializable]
        public struct BookStruct
        {
            public string version;
            public List<int> grades; 
        }
    }
    [Serializable]
    public struct VersionNamesStruct
    {
        /// <summary>
        /// Pairs a version string with a name; nothing here enforces that each BookStruct.version
        /// has an entry in this table.
        /// </summary>
        public string version; 
        public string name; 
    }
    
    [Serializable]
    public struct TestPaperStruct
    {
        public string year; 
        public List<string> region;
    }
    public List<CoursesStruct> courses;
    public List<VersionNamesStruct> versionnames;
    public List<TestPaperStruct> testpaper;
}
