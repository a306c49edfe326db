/*
 * Builds a one-page A4 grade report as a PDF with iTextSharp, writes it to a path and passes the
 * path to Process.Start. A lazily created instance holds the document, writer, fonts and images as
 * shared state, so each report must run Init before Open, then add its table, then Close.
 * CreatGamePDF lays out a five-column table with a header, a fifteen-row review list with star
 * ratings and a result column with a face image. CreatDiaPDF replaces the lower part with a
 * dialogue list with numeric scores, an average and three ability lines. Stars and faces are
 * chosen from the score by fixed thresholds.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Application = UnityEngine.Application;
using Debug = UnityEngine.Debug;
using Font = iTextSharp.text.Font;
using System;
using System.IO;

public class GameResultPrint
{
    private static GameResultPrint _instance;
    private Document _dcoument;
    private PdfWriter _writer;

    private Font _font_B;
    private Font _font_N;
    private Font _font_Name;

    private string path_out;

    private Image _face_1;
    private Image _face_2;
    private Image _face_3;
    private Image _face_4;
    private Image _face_5;

    private Image _star_Y;
    private Image _star_N;

    private Image _logo;
    private Image _Score;
    private Image _detail;
    /// <summary>
    /// Creates the instance on first access; the private constructor leaves this property as the
    /// only way to get one.
    /// </summary>
    public static GameResultPrint Get
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameResultPrint();
            }
            return _instance;
        }
    }
    private GameResultPrint()
    {

    }
    /// <summary>
    /// Loads the logo and three fonts from StreamingAssets/PDF, then creates a new Document and
    /// PdfWriter for path_out, so path_out must be set first. FileMode.Create overwrites any
    /// existing file of that name.
    /// </summary>
    void Init()
    {
        _logo = iTextSharp.text.Image.GetInstance(Path.Combine(Application.streamingAssetsPath, "PDF/Logo.png"));

        string msyhPath_N = System.IO.Path.Combine(Application.streamingAssetsPath, "PDF/calibri.ttf");
        BaseFont bf_N = BaseFont.CreateFont(msyhPath_N, BaseFont.IDENTITY_H, false);
        _font_N = new Font(bf_N, 12, Font.NORMAL);
        string msyhPath_B = System.IO.Path.Combine(Application.streamingAssetsPath, "PDF/arial.ttf");
        BaseFont bf_B = BaseFont.CreateFont(msyhPath_B, BaseFont.IDENTITY_H, false);
        _font_B = new Font(bf_B, 14, Font.BOLD);
        // The ",0" suffix picks the first font in the TrueType collection file.
        string msyhPath_Name = System.IO.Path.Combine(Application.streamingAssetsPath, "PDF/MSYH.TTC,0");
        BaseFont bf_Name = BaseFont.CreateFont(msyhPath_Name, BaseFont.IDENTITY_H, false);
        _font_Name = new Font(bf_Name, 12, Font.NORMAL);

        _dcoument = new Document(PageSize.A4);
        _writer = PdfWriter.GetInstance(_dcoument, new FileStream(path_out, FileMode.Create));
    }

    /// <summary>
    /// Loads the five face images and the two star images, then runs Init. Only CreatGamePDF uses
    /// this path; CreatDiaPDF calls Init directly and never loads these images.
    /// </summary>
    void GameInit()
    {
        _face_1 = iTextSharp.text.Image.GetInstance(Path.Combine(Application.streamingAssetsPath, "PDF/-2.png"));
        _face_2 = iTextSharp.text.Image.GetInstance(Path.Combine(Application.streamingAssetsPath, "PDF/-1.png"));
        _face_3 = iTextSharp.text.Image.GetInstance(Path.Combine(Application.streamingAssetsPath, "PDF/0.png"));
        _face_4 = iTextSharp.text.Image.GetInstance(Path.Combine(Application.streamingAssetsPath, "PDF/1.png"));
        _face_5 = iTextSharp.text.Image.GetInstance(Path.Combine(Application.streamingAssetsPath, "PDF/2.png"));
        _star_Y = iTextSharp.text.Image.GetInstance(Path.Combine(Application.streamingAssetsPath, "PDF/starY.png"));
        _star_N = iTextSharp.text.Image.GetInstance(Path.Combine(Application.streamingAssetsPath, "PDF/starN.png"));
        Init();
    }
    void GetLogo()
    {
        // Scales the logo to 80 by 30 points and places it at x 10, 50 points below the top of the
        // page, outside the normal flow of the document.
        _logo.ScaleAbsolute(80, 30);
        _logo.SetAbsolutePosition(10, _dcoument.PageSize.Height - 50);
        _dcoument.Add(_logo);
    }
    /// <summary>
    /// Applies the column span, an optional fixed height and the alignment to a cell, and sets the
    /// width of each border whose flag is false to zero. A fixedheigh of 0 keeps the automatic
    /// height.
    /// </summary>
    void DisCell(ref PdfPCell cell, int colspan = 1, int fixedheigh = 0, bool hasTop = false, bool hasBottom = false, bool hasLeft = false, bool hasRight = false, int HElement = Element.ALIGN_CENTER, int VElement = Element.ALIGN_MIDDLE)
    {
        cell.Colspan = colspan;
        if (fixedheigh != 0) cell.FixedHeight = fixedheigh;
        cell.HorizontalAlignment = HElement;
        cell.VerticalAlignment = VElement;
        if (hasTop == false) cell.BorderWidthTop = 0;
        if (hasBottom == false) cell.BorderWidthBottom = 0;
        if (hasLeft == false) cell.BorderWidthLeft = 0;
        if (hasRight == false) cell.BorderWidthRight = 0;
    }
    PdfPCell GetNullCell(string str, Font font, int colspan = 1, int fixedheigh = 0, bool hasTop = false, bool hasBottom = false, bool hasLeft = false, bool hasRight = false, int HElement = Element.ALIGN_CENTER, int VElement = Element.ALIGN_MIDDLE)
    {
        PdfPCell cell = new PdfPCell(new Phrase(str, font));
        DisCell(ref cell, colspan, fixedheigh, hasTop, hasBottom, hasLeft, hasRight, HElement, VElement);
        return cell;
    }
    PdfPCell GetNullCell(iTextSharp.text.Image icon, int colspan = 1, int fixedheigh = 0, bool hasTop = false, bool hasBottom = false, bool hasLeft = false, bool hasRight = false, int HElement = Element.ALIGN_CENTER, int VElement = Element.ALIGN_MIDDLE)
    {
        PdfPCell cell = new PdfPCell(icon);
        DisCell(ref cell, colspan, fixedheigh, hasTop, hasBottom, hasLeft, hasRight, HElement, VElement);
        return cell;
    }
    PdfPCell GetNullCell(PdfPCell ce, int colspan = 1, int fixedheigh = 0, bool hasTop = false, bool hasBottom = false, bool hasLeft = false, bool hasRight = false, int HElement = Element.ALIGN_CENTER, int VElement = Element.ALIGN_MIDDLE)
    {
        PdfPCell cell = new PdfPCell(ce);
        DisCell(ref cell, colspan, fixedheigh, hasTop, hasBottom, hasLeft, hasRight, HElement, VElement);
        return cell;
    }
    /// <summary>
    /// Builds a six-column table of four label and value pairs, each value spanning two columns, so
    /// each row holds two pairs: NAME and UNIT, then DATE and TIME. Only the first row gets a
    /// bottom border. The wrapping cell spans all five columns of the outer table.
    /// </summary>
    PdfPCell GetHead(string name, string unit, string date, string time)
    {
        PdfPTable HeadCell = new PdfPTable(6);
        HeadCell.AddCell(GetNullCell("NAME", _font_B, 1, 20, false, true, false, false, Element.ALIGN_CENTER, Element.ALIGN_MIDDLE));
        HeadCell.AddCell(GetNullCell(name, _font_Name, 2, 20, false, true, true, true, Element.ALIGN_LEFT, Element.ALIGN_MIDDLE));
        HeadCell.AddCell(GetNullCell("UNIT", _font_B, 1, 20, false, true, false, false, Element.ALIGN_CENTER, Element.ALIGN_MIDDLE));
        HeadCell.AddCell(GetNullCell(unit, _font_N, 2, 20, false, true, true, false, Element.ALIGN_LEFT, Element.ALIGN_MIDDLE));
        HeadCell.AddCell(GetNullCell("DATE", _font_B, 1, 20, false, false, false, false, Element.ALIGN_CENTER, Element.ALIGN_MIDDLE));
        HeadCell.AddCell(GetNullCell(date, _font_N, 2, 20, false, false, true, true, Element.ALIGN_LEFT, Element.ALIGN_MIDDLE));
        HeadCell.AddCell(GetNullCell("TIME", _font_B, 1, 20, false, false, false, false, Element.ALIGN_CENTER, Element.ALIGN_MIDDLE));
        HeadCell.AddCell(GetNullCell(time, _font_N, 2, 20, false, false, true, false, Element.ALIGN_LEFT, Element.ALIGN_MIDDLE));
        PdfPCell CE = new PdfPCell(HeadCell);
        CE.Colspan = 5;
        return CE;
    }

    /// <summary>
    /// Fills exactly fifteen rows in the dictionary's enumeration order. Entries beyond fifteen are
    /// dropped, and missing ones become numbered blank rows spanning all three columns. A filled
    /// row has a two-column name cell and a one-column star cell. The wrapping cell spans four of
    /// the outer table's five columns, which leaves the fifth for the result column.
    /// </summary>
    PdfPCell GetStudent(Dictionary<string, float> Students)
    {
        PdfPTable StudentsCell = new PdfPTable(3);

        Dictionary<string, float>.Enumerator each = Students.GetEnumerator();
        for (int i = 0; i < 15; i++)
        {
            string str = (i + 1) + ". ";
            // Works on a copy of the normal font, so shrinking one row's size leaves _font_N at
            // 12.
            Font font = new Font(_font_N);
            int Size = 12;
            if (each.MoveNext())
            {
                str += (each.Current.Key);
                while (font.BaseFont.GetWidthPoint(str, Size) > 800) Size--;
                // The size was lowered one point at a time from 12 until the numbered text
                // measures at most 800 points wide.
                font.Size = Size;
                PdfPCell CE = GetNullCell(str, font, 2, 45, false, i < 14 ? true : false, false, false, Element.ALIGN_LEFT, Element.ALIGN_MIDDLE);
                StudentsCell.AddCell(CE);
                CE = GetStar(each.Current.Value);
                // The bottom border is set here because GetStar returns a cell with every border
                // cleared; the last row (i = 14) gets none.
                CE.BorderWidthBottom = i < 14 ? 0.5f : 0;
                StudentsCell.AddCell(CE);
            }
            else
            {
                font.Size = Size;
                PdfPCell CE = GetNullCell(str, font, 3, 45, false, i < 14 ? true : false, false, false, Element.ALIGN_LEFT, Element.ALIGN_MIDDLE);
                StudentsCell.AddCell(CE);
            }
        }
        PdfPCell TitleCell = new PdfPCell(StudentsCell);
        TitleCell.Colspan = 4;
        return TitleCell;
    }
    /// <summary>
    /// Draws five star images in a row: the first GetNum(score) are filled and the rest are empty.
    /// Stars are 15 points in the result column and 20 points in the review rows.
    /// </summary>
    PdfPCell GetStar(float score, bool isREsult = false)
    {
        int num = GetNum(score);
        if (isREsult)
        {
            _star_N.ScaleAbsolute(15, 15);
            _star_Y.ScaleAbsolute(15, 15);
        }
        else
        {
            _star_N.ScaleAbsolute(20, 20);
            _star_Y.ScaleAbsolute(20, 20);
        }

        // Five columns give each star an equal fifth of the cell width.
        PdfPTable ScoreCell = new PdfPTable(5);
        for (int i = 0; i < 5; i++)
        {
            PdfPCell CE;
            if (i < num) CE = new PdfPCell(_star_Y);
            else CE = new PdfPCell(_star_N);

            DisCell(ref CE);
            CE.HorizontalAlignment = Element.ALIGN_CENTER;
            ScoreCell.AddCell(CE);
        }
        PdfPCell cell = new PdfPCell(ScoreCell);
        DisCell(ref cell);
        cell.HorizontalAlignment = Element.ALIGN_CENTER;
        cell.VerticalAlignment = Element.ALIGN_MIDDLE;
        return cell;
    }
    /// <summary>
    /// Maps a score to 0 to 5 stars at the thresholds 20, 40, 60, 80 and 90. For example, 57 passes
    /// 20 and 40 for two stars, 85 gets four, and 90 or more gets five. The 80 and 90 checks both
    /// sit inside the 60 branch, so each one adds a star on its own.
    /// </summary>
    int GetNum(float score)
    {
        int num = 0;
        if (score >= 20)
        {
            num++;
            if (score >= 40)
            {
                num++;
                if (score >= 60)
                {
                    num++;
                    if (score >= 80)
                    {
                        num++;
                    }
                    if (score >= 90)
                    {
                        num++;
                    }
                }
            }
        }
        return num;
    }
    /// <summary>
    /// Picks one of five face images using the same 40, 60, 80 and 90 cut-offs as the stars, with
    /// anything under 40 getting the first face. It builds the result with Image.GetInstance from
    /// the chosen face and scales it to 80 by 80.
    /// </summary>
    Image GetFace(float score)
    {
        Image image_ = null;
        if (score >= 90)
        {
            image_ = Image.GetInstance(_face_5);
        }
        else if (score >= 80)
        {
            image_ = Image.GetInstance(_face_4);
        }
        else if (score >= 60)
        {
            image_ = Image.GetInstance(_face_3);
        }
        else if (score >= 40)
        {
            image_ = Image.GetInstance(_face_2);
        }
        else
        {
            image_ = Image.GetInstance(_face_1);
        }
        image_.ScaleAbsolute(80, 80);
        return image_;
    }
    /// <summary>
    /// Stacks the face, the small stars, a MASTERY heading and three labelled lines for words,
    /// sentences and time in one column. The fixed heights add up to 270 + 90 + 45 + 3 × 90 = 675
    /// points.
    /// </summary>
    PdfPCell GetResult(float score, string word, string sen, string time)
    {
        PdfPTable resultCell = new PdfPTable(1);
        resultCell.AddCell(GetNullCell(GetFace(score), 1, 270, false, false, false, false, Element.ALIGN_CENTER, Element.ALIGN_MIDDLE));
        resultCell.AddCell(GetNullCell(GetStar(score, true), 1, 90, false, false, false, false, Element.ALIGN_CENTER, Element.ALIGN_MIDDLE));
        resultCell.AddCell(GetNullCell("MASTERY", _font_B, 1, 45, true, true, false, false, Element.ALIGN_CENTER, Element.ALIGN_MIDDLE));
        resultCell.AddCell(GetNullCell("Words: " + word, _font_B, 1, 90, false, false, false, false, Element.ALIGN_CENTER, Element.ALIGN_MIDDLE));
        resultCell.AddCell(GetNullCell("Sentences: " + sen, _font_B, 1, 90, false, false, false, false, Element.ALIGN_CENTER, Element.ALIGN_MIDDLE));
        resultCell.AddCell(GetNullCell("Time: " + time, _font_B, 1, 90, false, false, false, false, Element.ALIGN_CENTER, Element.ALIGN_MIDDLE));
        PdfPCell CE = new PdfPCell(resultCell);
        CE.Colspan = 1;
        return CE;
    }
    public void CreatGamePDF(PDFData data)
    {
        // The file name joins the name, the date and the start of the time range before '~'. It
        // replaces '/' and ':' with '-', so a time of "9:05~9:30" adds "9-05".
        path_out = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory), data.name + "_" + data.date.Replace('/', '-') + "_" + data.time.Split('~')[0].Replace(':', '-') + ".pdf");
        // GameInit loads the face and star images the result column needs, then runs Init, which
        // opens the writer.
        GameInit();
        _dcoument.Open();
        GetLogo();

        PdfPTable TitleCell = new PdfPTable(5);
        // A width above 100 percent makes the table wider than the space between the page margins.
        TitleCell.WidthPercentage = 111;
        TitleCell.AddCell(GetNullCell("GRADE REPORT", _font_B, 5, 20, false, false, false, false, Element.ALIGN_CENTER, Element.ALIGN_MIDDLE));
        TitleCell.AddCell(GetHead(data.name, data.unit, data.date, data.time));
        TitleCell.AddCell(GetNullCell("REVIEW", _font_B, 4, 20, true, true, true, true, Element.ALIGN_CENTER, Element.ALIGN_MIDDLE));
        TitleCell.AddCell(GetNullCell("RESULT", _font_B, 1, 20, true, true, true, true, Element.ALIGN_CENTER, Element.ALIGN_MIDDLE));
        // The review cell spans four columns and the result cell one, which fills the five-column
        // row.
        TitleCell.AddCell(GetStudent(data.Scores));
        TitleCell.AddCell(GetResult(data.score, data.data1, data.data2, data.data3));


        _dcoument.Add(TitleCell);
        // Close finishes writing the file before its path is handed to Process.Start.
        _dcoument.Close();
        Process.Start(path_out);
    }



    /// <summary>
    /// Builds an eight-column dialogue block from three panels: a five-column list of sixteen
    /// numbered lines, a one-column score list, and a two-column panel. The two-column panel shows
    /// the average in large blue type, then accuracy, completeness and fluency lines. The block is
    /// returned in a cell spanning the outer table's five columns.
    /// </summary>
    PdfPCell GetDiaData(Dictionary<string, float> Scores, float score,string acc, string com, string flu)
    {
        PdfPTable TitleCell = new PdfPTable(8);
        PdfPTable Pad1 = new PdfPTable(5);
        PdfPTable Pad2 = new PdfPTable(1);
        PdfPTable Pad3 = new PdfPTable(2);

        Pad1.AddCell(GetNullCell("DIALOGUE", _font_B, 5, 20, false, true, false, false));
        Pad2.AddCell(GetNullCell("SCORE", _font_B, 1, 20, false, true, false, false));
        Pad3.AddCell(GetNullCell("AVERAGE", _font_B, 2, 20, false, true, false, false, Element.ALIGN_CENTER, Element.ALIGN_MIDDLE));

        Dictionary<string, float>.Enumerator each = Scores.GetEnumerator();
        // Sixteen rows are always emitted, with unused ones left blank; the last row (i = 15) has
        // no bottom border.
        for (int i = 0; i < 16; i++)
        {
            if (each.MoveNext())
            {
                Font font = new Font(_font_N);
                int Size = 12;
                while (font.BaseFont.GetWidthPoint(each.Current.Key, Size) > 800) Size--;
                // As in GetStudent, the size shrinks until the text fits in 800 points, but here
                // the width is measured on the sentence without its number prefix.
                font.Size = Size;
                Pad1.AddCell(GetNullCell((i + 1) + ". " + each.Current.Key, font, 5, 40, false, i < 15 ? true : false, false, false, Element.ALIGN_LEFT, Element.ALIGN_MIDDLE));
                Pad2.AddCell(GetNullCell((each.Current.Value).ToString(), _font_B, 1, 40, false, i < 15 ? true : false, false, false, Element.ALIGN_CENTER, Element.ALIGN_MIDDLE));
            }
            else
            {
                Pad1.AddCell(GetNullCell((i + 1) + ". ", _font_N, 5, 40, false, i < 15 ? true : false, false, false, Element.ALIGN_LEFT, Element.ALIGN_MIDDLE));
                Pad2.AddCell(GetNullCell("", _font_B, 1, 40, false, i < 15 ? true : false, false, false, Element.ALIGN_CENTER, Element.ALIGN_MIDDLE));
            }
        }

        Font AVG = new Font(_font_B);
        AVG.Size = 72;
        AVG.Color = iTextSharp.text.BaseColor.Blue;
        // The average is cast to int, so 57.9 prints as 57.
        Pad3.AddCell(GetNullCell(((int)score).ToString(), AVG, 2, 240, false, true, false, false, Element.ALIGN_CENTER, Element.ALIGN_MIDDLE));
        Pad3.AddCell(GetNullCell("ABILITY", _font_B, 2, 40, false, true, false, false));
        Pad3.AddCell(GetNullCell("Accuracy: "+acc, _font_B, 2, 120, false, false, false, false));
        Pad3.AddCell(GetNullCell("Complete: " + com, _font_B, 2, 120, false, false, false, false));
        Pad3.AddCell(GetNullCell("Fluency: " + flu, _font_B, 2, 120, false, false, false, false));


        PdfPCell ce1 = new PdfPCell(Pad1);
        ce1.Colspan = 5;

        PdfPCell ce2 = new PdfPCell(Pad2);
        ce2.Colspan = 1;
        PdfPCell ce3 = new PdfPCell(Pad3);
        ce3.Colspan = 2;

        PdfPCell ce4 = new PdfPCell(TitleCell);
        ce4.Colspan = 5;
        TitleCell.AddCell(ce1);
        TitleCell.AddCell(ce2);
        TitleCell.AddCell(ce3);
        TitleCell.AddCell(ce4);
        return ce4;
    }

    /// <summary>
    /// Builds a sample dialogue report from fixed data and writes it to the desktop through
    /// CreatDiaPDF.
    /// </summary>
    public void Test()
    {
        PDFData data = new PDFData("测试123");
        data.score = 57;
        data.date = "2022/01/20";
        data.time = "11:03~11:15 A.M.";
        data.unit = "TKA B1 U1";
        data.path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory), data.name + "_" + data.date.Replace('/', '-') + "_" + data.time.Split('~')[0].Replace(':', '-') + ".pdf");
        data.Scores.Add("Who is he?",88);
        data.Scores.Add("He is my grandfather.", 97);
        data.Scores.Add("What's his name?", 95);
        data.Scores.Add("His name is Bill. He is a mechanic.", 95);
        data.Scores.Add("Who is she?", 88);
        data.Scores.Add("She is my grandmother. Her name is Jill. She is a doctor.", 92);
        data.Scores.Add("Bill and Jill?", 94);
        data.Scores.Add("Yes! They are my grandparents.", 69);
        data.data1 = "53";
        data.data2 = "43";
        data.data3 = "77";
        CreatDiaPDF(data);
    }

    /// <summary>
    /// Unlike CreatGamePDF, this takes the output path from data.path and calls Init directly, so
    /// the face and star images stay unloaded.
    /// </summary>
    public void CreatDiaPDF(PDFData data)
    {
        path_out = data.path;
        Init();
        _dcoument.Open();
        GetLogo();

        PdfPTable TitleCell = new PdfPTable(5);
        TitleCell.WidthPercentage = 111;
        TitleCell.AddCell(GetNullCell("GRADE REPORT", _font_B, 5, 20, false, false, false, false, Element.ALIGN_CENTER, Element.ALIGN_MIDDLE));
        TitleCell.AddCell(GetHead(data.name, data.unit, data.date, data.time));
        TitleCell.AddCell(GetDiaData(data.Scores,data.score,data.data1,data.data2, data.data3));


        _dcoument.Add(TitleCell);
        _dcoument.Close();
        Process.Start(path_out);
    }
}


/// <summary>
/// Input for both reports. data1 to data3 appear as words, sentences and time in the game report,
/// and as accuracy, completeness and fluency in the dialogue report.
/// </summary>
public class PDFData
{
    public string path;
    public string name;
    public string unit;
    public string date;
    public string time;
    /// <summary>
    /// Rows follow the dictionary's enumeration order. Add throws on a duplicate key, so the same
    /// sentence cannot appear twice.
    /// </summary>
    public Dictionary<string, float> Scores;
    public float score;
    public string data1;
    public string data2;
    public string data3;
    /// <summary>
    /// Sets every string except path to empty and creates an empty Scores dictionary; path stays
    /// null until it is assigned.
    /// </summary>
    public PDFData(string Name)
    {
        name = Name;
        unit = "";
        date = "";
        time = "";
        Scores = new Dictionary<string, float>();
        score = 0;
        data1 = "";
        data2 = "";
        data3 = "";
    }
}
