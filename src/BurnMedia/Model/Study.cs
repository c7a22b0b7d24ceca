/*
 * Holds one study record as flat settable properties covering scan, patient, reading doctor,
 * station and report details. Apart from the download flag's starting value and the modality
 * check, it has no behavior.
 */
using System;

namespace BurnMedia.Model
{
    public class Study
    {
        public int Index { get; set; }
        public int Id { get; set; }
        public string CreatedDate { get; set; }
        public string Description { get; set; }
        public int ReadingDoctorId { get; set; }
        public string ReadingDoctorName { get; set; }
        public string BodyPart { get; set; }
        public int SeriesCount { get; set; }
        public int ImageCount { get; set; }
        public string StatusName { get; set; }
        public int Status { get; set; }
        public string PatientName { get; set; }
        public int PatientYOB { get; set; }
        public int PatientGender { get; set; }
        public string PatientCMND { get; set; }
        public string PatientPhoneNo { get; set; }
        public string PatientAddress { get; set; }
        public string PatientEmail { get; set; }
        public int PatientId { get; set; }
        public string ScannedDate { get; set; }
        public string ApproverName { get; set; }
        public string StationName { get; set; }
        public int StationId { get; set; }
        public string Modality { get; set; }
        public string ReportReading { get; set; }
        public string ReportConclusion { get; set; }
        public string CommentCount { get; set; }
        public bool IsDownloaded { get; set; }

        public Study()
        {
            IsDownloaded = false;
        }

        public bool IsCTOrMRI()
        {
            // The comparison is exact and case-sensitive, so "CT" and "MR" return true while "ct",
            // "MRI" or "CT " return false. A null Modality throws rather than returning false.
            return this.Modality.Equals("CT") || this.Modality.Equals("MR");
        }
    }
}
