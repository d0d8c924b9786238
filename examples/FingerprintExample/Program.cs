/*
 * Loads two finger images and builds a template from each. It then prints their minutiae counts,
 * the score of comparing them directly, and the decision of verifying the first against a record
 * that holds the second.
 */
using System;
using galnerix.Fingerprint;

namespace FingerprintExample
{
    /// <summary>
    /// Example: compares the fingers of two images and says whether they match.
    /// Usage: mono FingerprintExample.exe first.bmp second.bmp
    /// </summary>
    internal static class Program
    {
        static void Main(string[] args)
        {
            try
            {
                // The license is only probed and disposed at once; a refusal is printed but does
                // not stop the comparison that follows.
                new FingerLicense().Dispose();
            }
            catch (FingerException ex)
            {
                Console.WriteLine("Licença recusada: {0} ({1})", ex.ErrorCode, ex.Message);
            }

            using (FingerImage _First = FingerImage.FromFile(args[0]))
            using (FingerImage _Second = FingerImage.FromFile(args[1]))
            using (FingerTemplate _Candidate = _First.CreateTemplate())
            using (FingerTemplate _Reference = _Second.CreateTemplate())
            using (FingerTemplateRecord _Record = new FingerTemplateRecord())
            using (FingerMatch _Match = new FingerMatch())
            {
                // The record holds only the reference, so Verify tests the first image against the
                // second one alone.
                _Record.AddTemplate(_Reference);
                Console.WriteLine("Minúcias: {0} e {1}", _Candidate.MinutiaCount, _Reference.MinutiaCount);
                Console.WriteLine("Pontuação: {0}", _Match.Compare(_Candidate, _Reference));
                Console.WriteLine("Decisão: {0}", _Match.Verify(_Candidate, _Record));
            }
        }
    }
}
