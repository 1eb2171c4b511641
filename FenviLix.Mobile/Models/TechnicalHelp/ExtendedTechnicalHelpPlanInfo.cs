/*
 * Adds display text to the API plan record: a Spanish title chosen by comparing Id with the
 * HelpBoard plan type, and a Spanish validity line built from EndDate.
 */
using System;
using System.Globalization;
using FenviLix.Mobile.Models.Enums;

namespace FenviLix.Mobile.Models.TechnicalHelp
{
    public class ExtendedTechnicalHelpPlanInfo : FenviLix.Mobile.Models.Api.PlanInfoResponse
    {
        /// <summary>
        /// Any Id other than HelpBoard's value gets the premium assistance title.
        /// </summary>
        public string Title =>
            Id == (int)TechnicalPlanType.HelpBoard ? "Tablón de Ayuda" : "Asistencia Técnica Premium";

        public string Description
        {
            get
            {
                if (EndDate.HasValue)
                {
                    // Uses the "D" long-date pattern under es-ES whatever the device culture is. A
                    // missing EndDate yields an empty string.
                    var dateResult = EndDate.Value.ToString("D", CultureInfo.CreateSpecificCulture("es-ES"));
                    return $"Válido hasta el {dateResult}";
                }

                return String.Empty;
            }
        }
    }
}
