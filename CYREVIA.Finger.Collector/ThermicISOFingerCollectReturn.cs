/*
 * Holds the outcome of one fingerprint operation as a mutable bag of values: image buffers and
 * their quality entries, a template record, a compact card byte array, hand and finger
 * identifiers, counts and verification numbers. Each property reads and writes its backing field
 * directly, with no validation or range checks. The constructor prepares empty lists so a producer
 * can append images before setting the rest.
 */
namespace CYREVIA.Finger.Collector
{
    using System;
    using galnerix.Fingerprint;
    using System.Collections.Generic;

    public class ThermicISOFingerCollectReturn
    {
        private byte[] gISOCompactCard;
        private int gVerificationSimilaryRate;
        private int gVerificationScore;
        private Boolean gProcessComplete;
        private FingerTemplateRecord gFingerTemplateRecord;
        private String gHand;
        private int gFinger;
        private int gAccuracy;
        private int gMinutiaCount;
        private IList<byte[]> gFingerImagesBuffers;
        /// <summary>
        /// The buffer list and the quality list are independent, and nothing here keeps their
        /// counts or order matched.
        /// </summary>
        private IList<FingerImageQuality> gFingerImagesQuality;

        public IList<FingerImageQuality> FingerImagesQuality
        {
            get { return gFingerImagesQuality; }
            // Setting null replaces the constructor's empty list, so later reads must then handle
            // null.
            set { gFingerImagesQuality = value; }
        }

        public IList<byte[]> FingerImagesBuffers
        {
            get { return gFingerImagesBuffers; }
            set { gFingerImagesBuffers = value; }
        }

        public int MinutiaCount
        {
            get { return gMinutiaCount; }
            set { gMinutiaCount = value; }
        }

        public int Accuracy
        {
            get { return gAccuracy; }
            set { gAccuracy = value; }
        }



        public String Hand
        {
            get { return gHand; }
            set { gHand = value; }
        }

        public int Finger
        {
            get { return gFinger; }
            set { gFinger = value; }
        }

        public FingerTemplateRecord FingerTemplateRecord
        {
            get { return gFingerTemplateRecord; }
            set { gFingerTemplateRecord = value; }
        }

        public byte[] ISOCompactCard
        {
            get { return gISOCompactCard; }
            // The array is stored and returned by reference, so changes a caller makes to its
            // bytes are seen by every holder of this object.
            set { gISOCompactCard = value; }
        }

        public int VerificationSimilaryRate
        {
            get { return gVerificationSimilaryRate; }
            set { gVerificationSimilaryRate = value; }
        }

        public int VerificationScore
        {
            get { return gVerificationScore; }
            set { gVerificationScore = value; }
        }

        public bool ProcessComplete
        {
            get { return gProcessComplete; }
            set { gProcessComplete = value; }
        }

        public ThermicISOFingerCollectReturn()
        {
            gFingerImagesBuffers = new List<byte[]>();
            gFingerImagesQuality = new List<FingerImageQuality>();
            gProcessComplete = false;
        }

    }
}
