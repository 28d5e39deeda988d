/*
 * Builds the order document text by filling tokens such as {Id} or {Files} in localized templates.
 * Plain orders use the short template and configurable orders the full one. Job names come from
 * DetermineJobs, which takes job defaults from manufacturable scans. For configurable orders it
 * also derives jobs from the IOrderAnalysisService report, and null placeholders are removed
 * before the list is returned. Per-file, per-tooth and implant lines use their own templates and
 * are appended into the main text. A null or empty value becomes the localized empty-entry text.
 */
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Models.IO;
using Ralvirix.Models.Jaws;
using Ralvirix.Models.Localization;
using Ralvirix.Models.Orders;
using Ralvirix.Services.SolsaLix.Models;
using Ralvirix.Services.User;
using System;
using System.Collections.Generic;
using Job = Ralvirix.Environment.Models.Job;
using Strings = Ralvirix.Models.Localization.Strings;

namespace Ralvirix.Services.SolsaLix
{
    public class OrderToRalvirixStaffService : IOrderToRalvirixStaffService
    {
        IUserService _UserService;
        IOrderAnalysisService _OrderAnalysisService;

        public OrderToRalvirixStaffService(IUserService userService, IOrderAnalysisService orderAnalysisService)
        {
            _UserService              = userService;
            _OrderAnalysisService     = orderAnalysisService;
        }

        /// <summary>
        /// Every occurrence of the token is replaced. A null or empty value gives the default text
        /// instead of leaving the token, so a null Remarks yields the empty-entry text.
        /// </summary>
        protected void ReplaceToken(ref string pIn, string pToken, string pWith)
        {
            pIn = pIn.Replace(pToken, !string.IsNullOrEmpty(pWith) ? pWith : Strings.OrderDocument_EmptyEntryDefault_Text);
        }

        public string CreateDocumentText(OrderMinimum pFor)
        {
            string tResult = Strings.OrderDocument_MinimumPrefab_Text;
            // Configurable orders get the larger template, and its extra tokens are filled only
            // after the cast further down succeeds.
            if (pFor is OrderConfigurable)
                tResult = Strings.OrderDocument_Prefab_Text;

            // Replacing a token that is absent from the chosen template leaves the text unchanged,
            // so the same calls serve both templates.
            ReplaceToken(ref tResult, "{CustomerNumber}", _UserService.AuthenticationInfo.CustomerNumber);
            ReplaceToken(ref tResult, "{Id}", pFor.ExchangeId);
            // "g" is the current culture's short date plus short time.
            ReplaceToken(ref tResult, "{SentTime}", pFor.SentTime.ToString("g"));
            ReplaceToken(ref tResult, "{Remarks}", pFor.Remarks);

            // If job determination throws, the error is reported and {Jobs} stays in the text, but
            // the rest of the document is still built.
            try
            {
                string tJobs = "";
                foreach (Job tFor in DetermineJobs(pFor))
                {
                    tJobs += tFor.Name + "\n";
                }
                ReplaceToken(ref tResult, "{Jobs}", tJobs);
            }
            catch (Exception tException)
            {
                tException.DealMessageError();
            }

            string tFiles = "";
            foreach (var tFile in pFor.Files)
            {
                string tFile_String = Strings.OrderDocument_PrefabScan_Text;
                ReplaceToken(ref tFile_String, "{FileName}", tFile.FileName);
                // Only scans fill {Type}; for other files that token is not replaced in the line.
                if (tFile is Scan)
                    ReplaceToken(ref tFile_String, "{Type}", (tFile as Scan).Type?.Name);
                tFiles += tFile_String + "\n\n";
            }
            ReplaceToken(ref tResult, "{Files}", tFiles);

            OrderConfigurable tConfigurable = pFor as OrderConfigurable;
            // Plain orders return here, so the configurable-only tokens are never filled for them.
            if (tConfigurable == null)
                return tResult;

            ReplaceToken(ref tResult, "{Type}"                        , tConfigurable.Type                         .Name);
            ReplaceToken(ref tResult, "{ForPatient.PatientNumber}"    , tConfigurable.ForPatient.PatientNumber           );
            ReplaceToken(ref tResult, "{ForPatient.FullName}"         , tConfigurable.ForPatient.FullName                );
            ReplaceToken(ref tResult, "{Doctor.FullName}"             , tConfigurable.Doctor.FullName                    );
            ReplaceToken(ref tResult, "{Technician.FullName}"         , tConfigurable.Technician.FullName                );
            ReplaceToken(ref tResult, "{PrintModelShape}"             , tConfigurable.PrintModelShape              .Name);
            ReplaceToken(ref tResult, "{MaterialModel}"               , tConfigurable.MaterialModel                .Name);
            ReplaceToken(ref tResult, "{MaterialStump}"               , tConfigurable.MaterialStump                .Name);
            ReplaceToken(ref tResult, "{Tag}"                         , tConfigurable.Tag                                );
            ReplaceToken(ref tResult, "{ModelDuplicateInfo}"          , tConfigurable.ModelDuplicateInfo           .Name);

            // Only the first two additional files are written, so the list needs at least two
            // entries. A null entry yields the empty-entry text.
            var tAdditionalFiles = tConfigurable.AdditionalFilesAsList;
            ReplaceToken(ref tResult, "{AdditionalFiles[0]}"          , tAdditionalFiles[0]?.FileName                    );
            ReplaceToken(ref tResult, "{AdditionalFiles[1]}"          , tAdditionalFiles[1]?.FileName                    );

            string tDental = "";
            if (tConfigurable.EditJaw != null)
                foreach (ToothSpot tToothSpot in tConfigurable.EditJaw.ToothSpots)
                {
                    string tDental_String = Strings.OrderDocument_PrefabToothSpot_Text;
                    ReplaceToken(ref tDental_String, "{Name}"                                 , tToothSpot                 .Name);

                    // One tooth spot can add up to two lines from the same template: one with
                    // "Gingiva" and one with its modifier's name. An implant block follows when
                    // the modifier is an Implant.
                    if (tToothSpot.CutGingiva)
                    {
                        string tDental_Line = tDental_String.Replace("{Modifier}", "Gingiva");
                        tDental += tDental_Line + "\n";
                    }

                    if (tToothSpot.Modifier != null)
                    {
                        string tDental_Line = tDental_String.Replace("{Modifier}", tToothSpot.Modifier.Name);
                        tDental += tDental_Line + "\n";

                        if (tToothSpot.Modifier is Implant)
                        {
                            Implant tImplant = tToothSpot.Modifier as Implant;
                            string tDental_Implant = Strings.OrderDocument_PrefabImplant_Text;
                            ReplaceToken(ref tDental_Implant, "{Manufacturer}"           , tImplant.Manufacturer              ?.Name);
                            ReplaceToken(ref tDental_Implant, "{System}"                 , tImplant.System                    ?.Name);
                            ReplaceToken(ref tDental_Implant, "{CustomSystemDescription}", tImplant.CustomSystemDescription        );
                            tDental += tDental_Implant + "\n";
                        }
                    }
                }

            ReplaceToken(ref tResult, "{Dental}"            , tDental );
            return tResult;
        }

        /// <summary>
        /// Adds jobs in a fixed order: scan defaults, then design jobs, then one gingiva-mask entry
        /// per print. Duplicate pairs, other-workmodel jobs and per-print jobs follow. Entries may
        /// be null, and DetermineJobs removes those.
        /// </summary>
        protected void OnDetermineJobs(OrderMinimum pFor, IList<Job> pJobs)
        {
            foreach (var tFor in pFor.Files)
            {
                Job tJobDefault = ((tFor as Scan)?.Type as ManufacturableScanType)?.JobDefault;
                if (tJobDefault != null)
                    pJobs.Add(tJobDefault);
            }

            var tConfigurable = pFor as OrderConfigurable;
            if (tConfigurable != null)
            {
                var tOrderReport = _OrderAnalysisService.AnalyseOrder(tConfigurable);

                for (int i = 0; i < tOrderReport.DesignJobCount; i++)
                    pJobs.Add(tConfigurable.Type.DesignJob);

                // The gingiva-mask job is used only when the order has a Tag and its type is not
                // Designed. Otherwise null is added in its place and later stripped.
                var tJobPlaceGingivaMask = new Job() { Name = "200 207" };
                if (string.IsNullOrEmpty(tConfigurable.Tag))
                    tJobPlaceGingivaMask = null;

                if (tConfigurable.Type == OrderTypes.Designed)
                    tJobPlaceGingivaMask = null;

                foreach (var tFor in tOrderReport.Prints)
                    pJobs.Add(tJobPlaceGingivaMask);

                Boolean tIsPrintModeQuadrant = tConfigurable.PrintModelShape.IsQuadrant;

                // The job name chosen depends on the quadrant print mode.
                var tJobDuplicateMilling = new Job() { Name = tIsPrintModeQuadrant ? "200 210" : "200 211" };
                for (int i = 0; i < tOrderReport.DuplicateJobCount; i++)
                {
                    pJobs.Add(tJobDuplicateMilling);
                    pJobs.Add(tJobPlaceGingivaMask);
                }

                var tJobOtherWorkmodel = new Job() { Name = tIsPrintModeQuadrant ? "200 220" : "200 221" };
                for (int i = 0; i < tOrderReport.AdditionalScanCount; i++)
                    pJobs.Add(tJobOtherWorkmodel);

                if (tConfigurable.PrintModelShape.IsOrthodontist)
                {
                    for (int i = 0; i < tOrderReport.Prints.Count; i++)
                        pJobs.Add(new Job() { Name = "200 007" });
                }
                else
                    foreach (var tFor in tOrderReport.Prints)
                    {
                        pJobs.Add(tFor.JobDefault);

                        // The print job covers one implant, or one stump-or-neighbouring spot when
                        // there is no implant. So 3 implants and 2 stumps add 2 implant jobs and 2
                        // stump jobs, while 0 implants and 2 stumps add 1 stump job.
                        int tCoveredByPrintJob = 1;

                        for (int i = 0; i < tFor.ModifierCount<Implant>() - tCoveredByPrintJob; i++)
                            pJobs.Add(Implant.StaticJobDefault);
                        tCoveredByPrintJob = tFor.ModifierCount<Implant>() > 0? 0 : 1;
                        for (int i = 0; i < tFor.StumpOrNeighbouringCount - tCoveredByPrintJob; i++)
                            pJobs.Add(Stump.StaticJobDefault);
                        for (int i = 0; i < tFor.GingivaModificationCount(); i++)
                            pJobs.Add(new Job() { Name = "200 170" });

                        // An extra job is added when the print has stumps and the stump material
                        // name differs from the model material name.
                        if (tFor.ModifierCount<Stump>() > 0 && tConfigurable.MaterialModel.Name != tConfigurable.MaterialStump.Name)
                            pJobs.Add(new Job() { Name = "200 209" });
                    }
            }
        }

        public IList<Job> DetermineJobs(OrderMinimum pFor)
        {
            List<Job> tResult = new List<Job>();

            OnDetermineJobs(pFor, tResult);
            // Drops the null placeholders, including the gingiva-mask entries when that job is
            // disabled.
            tResult.RemoveAll(job => job == null);


            return tResult;
        }
    }
}
