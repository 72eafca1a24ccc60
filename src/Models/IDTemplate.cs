/*
 * Describes an ID card layout delivered with a Subject. It holds the overall size, an optional
 * background, and photo, name, grade, student ID, barcode and teacher elements, each switched on
 * by its Has flag. Every size, position and font size is kept as text. Nothing here parses or
 * checks these values, so their units and formats are whatever the service sends.
 */
namespace VelraLor.Models
{
    public class IDTemplate
    {
        public int TemplateID { get; set; }
        public string? TemplateName { get; set; }
        public string? TemplateWidth { get; set; }
        public string? TemplateHeight { get; set; }

        /// <summary>
        /// The background has only a source and a size, with no Top or Left, so it is not
        /// positioned like the other elements.
        /// </summary>
        public bool HasBackground { get; set; }
        public string? BackgroundSource { get; set; }
        public string? BackgroundWidth { get; set; }
        public string? BackgroundHeight { get; set; }

        /// <summary>
        /// The photo is placed and sized but has no font size or alignment, unlike the text
        /// elements below.
        /// </summary>
        public bool HasPhoto { get; set; }
        public string? PhotoWidth { get; set; }
        public string? PhotoHeight { get; set; }
        public string? PhotoTop { get; set; }
        public string? PhotoLeft { get; set; }
        public string? PhotoSource { get; set; }

        public bool HasName { get; set; }
        public string? NameWidth { get; set; }
        public string? NameHeight { get; set; }
        public string? NameTop { get; set; }
        public string? NameLeft { get; set; }
        public string? NameFontSize { get; set; }

        public bool HasGrade { get; set; }
        public string? GradeWidth { get; set; }
        public string? GradeHeight { get; set; }
        public string? GradeTop { get; set; }
        public string? GradeLeft { get; set; }
        public string? GradeFontSize { get; set; }

        public bool HasStudentID { get; set; }
        public string? StudentIDWidth { get; set; }
        public string? StudentIDHeight { get; set; }
        public string? StudentIDTop { get; set; }
        public string? StudentIDLeft { get; set; }
        public string? StudentIDFontSize { get; set; }

        public bool HasBarcode { get; set; }
        public string? BarcodeWidth { get; set; }
        public string? BarcodeHeight { get; set; }
        public string? BarcodeTop { get; set; }
        public string? BarcodeLeft { get; set; }
        public string? BarcodeFontSize { get; set; }

        public bool HasTeacher { get; set; }
        public string? TeacherWidth { get; set; }
        public string? TeacherHeight { get; set; }
        public string? TeacherTop { get; set; }
        public string? TeacherLeft { get; set; }
        public string? TeacherFontSize { get; set; }

        /// <summary>
        /// Alignment values for the text elements are grouped here rather than beside each
        /// element's other settings. The photo and background have none.
        /// </summary>
        public string? TeacherAlign { get; set; }
        public string? NameAlign { get; set; }
        public string? GradeAlign { get; set; }
        public string? StudentIDAlign { get; set; }
        public string? BarcodeAlign { get; set; }
    }
}
