/*
 * Turns a configurable order into an OrderReport. It records which jaw and additional scans exist
 * and narrows the jaw's quadrants to those that will be printed. AnalyseOrder runs fixed steps. It
 * drops quadrants of unscanned jaws, and in quadrant print mode it also drops sides that have no
 * modified teeth or gingiva. It then counts design jobs, and in whole-jaw mode it replaces the
 * remaining quadrants by their jaw bones. After counting duplicate jobs, it moves prints with
 * modified teeth to the front and flags the first one.
 */
using Ralvirix.Models.Jaws;
using Ralvirix.Models.Orders;
using Ralvirix.Services.SolsaLix.Models;
using System.Collections.Generic;

namespace Ralvirix.Services.SolsaLix
{
    public class OrderAnalysisService : IOrderAnalysisService
    {
        public OrderReport AnalyseOrder(OrderConfigurable p)
        {
            OrderReport currentReport = new OrderReport();

            var tList = currentReport.Prints;

            var tFiles = p.FileJawBone;
            // A null entry means that jaw has no scan.
            currentReport.HasMaxillaScan     = tFiles[0] != null; // Oberkiefer
            currentReport.HasMandibleScan    = tFiles[1] != null; // Unterkiefer

            foreach (var tFile in p.AdditionalFiles)
                if (tFile != null)
                    currentReport.AdditionalScanCount ++;

            var tPrintMode = p.PrintModelShape;
            bool tIsPrintModeQuadrant = tPrintMode.IsQuadrant;

            tList.AddRange(p.EditJaw.Bones[0].Quadrants);
            tList.AddRange(p.EditJaw.Bones[1].Quadrants);

            RemoveQuadrants_NoScan(currentReport);

            if (tIsPrintModeQuadrant)
                RemoveQuadrants_UnmodifiedLeftRight(currentReport);

            // DesignJobCount depends only on the scans and ModelDuplicateInfo, so its place among
            // the print-list steps does not change it.
            CheckDesignJobsCount(p, currentReport);

            if ( ! tIsPrintModeQuadrant)
                ReplaceQuadrantsByJawBones(currentReport, p.EditJaw);
             
            CheckDuplicateJobsCount(p, currentReport);
            
            // The comparer returns 0 when both items have the same modified state, and List.Sort
            // is unstable, so the order within each group is not fixed. For example, one modified
            // quadrant among three moves to index 0 and gets IsFirst.
            currentReport.Prints.Sort((x, y) => { return x.IsTeethModified && ! y.IsTeethModified ? -1 : !x.IsTeethModified && y.IsTeethModified ? 1 : 0; });
            if (currentReport.Prints.Count > 0)
                currentReport.Prints[0].IsFirst = true;

            return currentReport;
        }

        /// <summary>
        /// A jaw bone is added when either of its first two quadrants survived filtering, and then
        /// all of its quadrants are removed. So if quadrant "1" is kept and "2" dropped, the whole
        /// bone is printed.
        /// </summary>
        protected void ReplaceQuadrantsByJawBones(OrderReport pReport, Jaw pJaw)
        {
            var tList = pReport.Prints;
            foreach (JawBone tJawBone in pJaw.Bones)
                if (tList.Contains(tJawBone.Quadrants[0]) || tList.Contains(tJawBone.Quadrants[1]))
                {
                    tList.Add(tJawBone);
                    tList.RemoveAll(tItem => tJawBone.Quadrants.Contains(tItem as Quadrant));
                }
        }

        protected void CheckDuplicateJobsCount(OrderConfigurable pFor, OrderReport pReport)
        {
            if (pReport.HasMaxillaScan && pFor.ModelDuplicateInfo.DuplicateMaxilla)
                pReport.DuplicateJobCount++;
            if (pReport.HasMandibleScan && pFor.ModelDuplicateInfo.DuplicateMandible)
                pReport.DuplicateJobCount++;
        }
        protected void CheckDesignJobsCount(OrderConfigurable pFor, OrderReport pReport)
        {
            // This adds to the existing value. For example, both scans plus PieceCount 2 give 2 +
            // 2 = 4 design jobs.
            pReport.DesignJobCount += pReport.UsableScanCount;
            pReport.DesignJobCount += pFor.ModelDuplicateInfo.PieceCount;
        }
        protected void RemoveQuadrants_NoScan(OrderReport pCurrentReport)
        {
            if (!pCurrentReport.HasMaxillaScan)
            {
                RemoveQuadrant(pCurrentReport.Prints, "1");
                RemoveQuadrant(pCurrentReport.Prints, "2");
            }
            if (!pCurrentReport.HasMandibleScan)
            {
                RemoveQuadrant(pCurrentReport.Prints, "3");
                RemoveQuadrant(pCurrentReport.Prints, "4");
            }
        }

        /// <summary>
        /// Quadrants "1" and "4" count as the right side and every other name as the left. A side
        /// is removed only when none of its items has modified teeth or gingiva.
        /// </summary>
        protected void RemoveQuadrants_UnmodifiedLeftRight(OrderReport pCurrentReport)
        {
            var tModifiedRight = false;
            var tModifiedLeft = false;
            foreach (var tFor in pCurrentReport.Prints)
            {
                if (tFor.IsTeethModified || tFor.IsGingivaModified)
                {
                    if (tFor.Name == "1" || tFor.Name == "4")
                        tModifiedRight = true;
                    else
                        tModifiedLeft = true;
                }
            }
            if (!tModifiedRight)
            {
                RemoveQuadrant(pCurrentReport.Prints, "1");
                RemoveQuadrant(pCurrentReport.Prints, "4");
            }

            if (!tModifiedLeft)
            {
                RemoveQuadrant(pCurrentReport.Prints, "2");
                RemoveQuadrant(pCurrentReport.Prints, "3");
            }
        }

        protected void RemoveQuadrant(List<TeethHolderBase> pFrom, string pName)
        {
            // Items that are not a Quadrant give null and never match, so jaw bones are never
            // removed here.
            pFrom.RemoveAll(item => (item as Quadrant)?.Name == pName);
        }
    }
}
