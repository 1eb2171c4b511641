/*
 * Turns four pool water readings (stabilizer, alkalinity, pH and free chlorine) into per-reading
 * results. Each result holds a pass flag, a high, medium or low type, Spanish user messages, a
 * product key with a shop link, and a dose or drain time. DoWaterAnalysis first loads pool
 * capacity in cubic metres and drain pump power into fields, and every dose helper reads those
 * fields, so the helpers give meaningful numbers only after that load. Each Check method compares
 * its reading with high, ideal and low thresholds read from the database. A high stabilizer
 * reading stops the run. The alkalinity result type is passed into the pH check, where a low
 * alkalinity withholds the pH-up dose.
 */
using FenviLix.Mobile.Data;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Models.Enums;
using FenviLix.Mobile.Utils;
using System;
using System.Threading.Tasks;

namespace FenviLix.Mobile.Services.WaterAnalysis
{
    public partial class WaterAnalysisService : IWaterAnalysisService
    {
        private readonly IDataBaseOperations _databaseService;
        /// <summary>
        /// Stored in cubic metres: the drain helpers multiply it by 1000 to get litres, while the
        /// dose helpers multiply it directly by grams per cubic metre.
        /// </summary>
        private double _poolCapacity; // Capacidad de la piscina
        private double _drainPump; // Potencia de la bomba de vaciado (en CV)

        public WaterAnalysisService(IDataBaseOperations databaseService)
        {
            _databaseService = databaseService;
        }

        public async Task<WaterAnalysisSummary> DoWaterAnalysis(double stabilizerValue, double alkanilityValue, double phValue, double chlorineValue)
        {
            WaterAnalysisSummary waterAnalysisSummary = new WaterAnalysisSummary();

            // Both values are loaded before any check because the Check helpers compute doses from
            // these fields rather than from parameters.
            _poolCapacity = await _databaseService.GetPoolCapacityPremiumProfile();
            _drainPump = await _databaseService.GetDrainPumpPremiumProfile();

            // Estabilizante
            WaterAnalysisResult stabilizerResult = await CheckStabilizer(stabilizerValue);
            waterAnalysisSummary.StabilizerResult = stabilizerResult;

            // 17/12/2020 Si es false: no evaluar siguientes
            if (!stabilizerResult.IsSuccess)
            {
                // Only StabilizerResult is set on this path; the alkalinity, pH and chlorine
                // results stay at their defaults, so consumers must check for them.
                return waterAnalysisSummary;
            }

            // Alcalinidad
            waterAnalysisSummary.AlkanilityResult = await CheckAlkanility(alkanilityValue);

            // PH
            waterAnalysisSummary.PhResult = await CheckPh(phValue, waterAnalysisSummary.AlkanilityResult.TypeWaterAnalysisResult);

            // Cloro libre
            waterAnalysisSummary.ChlorineResult = await CheckChlorine(chlorineValue);

            return waterAnalysisSummary;
        }

        private async Task<WaterAnalysisResult> CheckStabilizer(double stabilizerValue)
        {
            // 17/12/2020 Coger valores alto, ideal, bajo de Estabilizante
            WaterAnalysisConstant stabilizerConstant = await _databaseService.GetWaterAnalysisConstantByTypeAsync(TypeWaterAnalysisConstant.Stabilizer);
            // Only a reading above HighValue fails; any lower reading, however low, passes as
            // Medium.
            WaterAnalysisResult waterAnalysisResult = new WaterAnalysisResult() { AnalysisName = "Estabilizante", ValueToChange = ConverterUtil.GetDoubleStringOneDecimals(stabilizerValue) };

            // 17/12/2020 EstabilizanteAlto
            if (stabilizerValue > stabilizerConstant.HighValue)
            {
                waterAnalysisResult.IsSuccess = false;
                StabilizerMethodToDownload(waterAnalysisResult, stabilizerConstant, stabilizerValue);
            }
            else
            {
                waterAnalysisResult.IsSuccess = true;
                waterAnalysisResult.TypeWaterAnalysisResult = TypeWaterAnalysisResult.Medium;
            }

            return waterAnalysisResult;
        }

        private void StabilizerMethodToDownload(WaterAnalysisResult waterAnalysisResult, WaterAnalysisConstant stabilizerConstant, double stabilizerValue)
        {
            waterAnalysisResult.TypeWaterAnalysisResult = TypeWaterAnalysisResult.High;

            // 17/12/2020 (Estabilizante Medido - Estabilizante ideal)
            double equilibriumStabilizer = stabilizerValue - stabilizerConstant.IdealValue;

            // 17/12/2020 (Capacidad piscina * 1.000 (pasamos de m3 a litros))
            double poolCapacity = _poolCapacity * 1000;

            int stabilizerDiviver = GetStabilizerDiviverByDrainPump();

            // 17/12/2020 Minutos = ((EquilibrioEstabilizador / EstabilizadorMedido) * (Capacidad piscina / divisor de la bomba)) * 60
            double minutes = ((equilibriumStabilizer / stabilizerValue) * (poolCapacity / stabilizerDiviver)) * 60;

            // Uses the same procedure id as the alkalinity drain path.
            waterAnalysisResult.AmbProcedureId = 15;
            waterAnalysisResult.ImportantMessage = "<b>No podemos continuar con el análisis hasta que este valor sea corregido</b>";
            // The pump power is printed with default double formatting, while the minutes are
            // shown without decimals.
            waterAnalysisResult.SolutionMessage = "Para normalizar el valor, vacía la piscina <b>durante " + ConverterUtil.GetDoubleStringWithoutDecimals(minutes) + " minutos </b>(según cálculo para tu bomba de vaciado, de <b>" + _drainPump.ToString() + " CV</b>).";
            waterAnalysisResult.WarningMessage = "Una vez vaciada, vuelve a llenarla y, <b>tras 4 horas</b>, repite el análisis.";
        }

        private async Task<WaterAnalysisResult> CheckAlkanility(double alkanilityValue)
        {
            // 17/12/2020 Coger valores alto, ideal, bajo de Alcalinidad
            WaterAnalysisConstant alkanilityConstant = await _databaseService.GetWaterAnalysisConstantByTypeAsync(TypeWaterAnalysisConstant.Alkanility);
            WaterAnalysisResult waterAnalysisResult = new WaterAnalysisResult() { AnalysisName = "Alcalinidad", ValueToChange = ConverterUtil.GetDoubleStringOneDecimals(alkanilityValue) };

            // 17/12/2020 AlcalinidadAlta
            if (alkanilityValue > alkanilityConstant.HighValue)
            {
                waterAnalysisResult.IsSuccess = false;
                AlkanilityMethodToDownload(waterAnalysisResult, alkanilityConstant, alkanilityValue);
            }
            else if (alkanilityValue < alkanilityConstant.LowValue) // 17/12/2020 AlcalinidadBaja
            {
                waterAnalysisResult.IsSuccess = false;
                // A low reading takes the dosing path, and a high reading takes the draining path.
                AlkanilityMethodToUpload(waterAnalysisResult, alkanilityConstant, alkanilityValue);
            }
            else
            {
                waterAnalysisResult.IsSuccess = true;
                waterAnalysisResult.TypeWaterAnalysisResult = TypeWaterAnalysisResult.Medium;
            }

            return waterAnalysisResult;
        }

        private void AlkanilityMethodToUpload(WaterAnalysisResult waterAnalysisResult, WaterAnalysisConstant alkanilityConstant, double alkanilityValue)
        {
            waterAnalysisResult.TypeWaterAnalysisResult = TypeWaterAnalysisResult.Low;
            // Absolute distance from ideal. For example, a reading of 60 with an ideal of 100 and
            // a 50 m³ pool gives 1.8 × 50 × 40 / 2 = 1800 grams.
            double equilibrium = Math.Abs(alkanilityValue - alkanilityConstant.IdealValue);
            double addAlcaPlusInGrams = (1.8 * _poolCapacity * equilibrium) / 2; // Importante: dividir entre 2 para calcular 10mg/L

            waterAnalysisResult.ProductName = "alca_plus";
            waterAnalysisResult.ProductShopUrl = "https://www.poolshop.example/producto/incrementador-alcalinidad-ctx-21-alka/";
            waterAnalysisResult.AmbProcedureId = 2312;
            waterAnalysisResult.ImportantMessage = "Recomendamos <b>prescindir del baño </b>hasta que este valor sea corregido";
            waterAnalysisResult.SolutionMessage = "Para normalizar el valor, <b>añade " + ConverterUtil.GetDoubleStringWithoutDecimals(addAlcaPlusInGrams) + " gramos de ALCA+ o Alca-Plus</b>";
        }

        private void AlkanilityMethodToDownload(WaterAnalysisResult waterAnalysisResult, WaterAnalysisConstant alkanilityConstant, double alkanilityValue)
        {
            waterAnalysisResult.TypeWaterAnalysisResult = TypeWaterAnalysisResult.High;

            // 17/12/2020 (Alcalinidad Medida - Alcalinidad ideal)
            double equilibriumAlkanility = alkanilityValue - alkanilityConstant.IdealValue;

            // 17/12/2020 (Capacidad piscina * 1.000 (pasamos de m3 a litros))
            double poolCapacity = _poolCapacity * 1000;

            // Reuses the same pump-flow divisor as the stabilizer drain, so both drain times scale
            // with pump power in the same way.
            int stabilizerDiviver = GetStabilizerDiviverByDrainPump();

            // 17/12/2020 Minutos = ((EquilibrioAlcanilidad / AlcanilidadMedida) * (Capacidad piscina / divisor de la bomba)) * 60
            double minutes = ((equilibriumAlkanility / alkanilityValue) * (poolCapacity / stabilizerDiviver)) * 60;

            waterAnalysisResult.AmbProcedureId = 15;
            waterAnalysisResult.ImportantMessage = "Recomendamos <b>prescindir del baño </b>hasta que este valor sea corregido";
            waterAnalysisResult.SolutionMessage = "Para normalizar el valor, vacía la piscina <b>durante " + ConverterUtil.GetDoubleStringWithoutDecimals(minutes) + " minutos </b>(según cálculo para tu bomba de vaciado, de <b>" + _drainPump.ToString() + " CV</b>).";
            waterAnalysisResult.WarningMessage = "Una vez vaciada, antes de repetir el análisis del agua, vuelve a llenarla y <b>espera 4 horas</b>";
            waterAnalysisResult.Note = "Podríamos utilizar ácido muriático para corregir este valor, aunque lo evitamos por el riesgo que implica su manipulado";
        }

        private async Task<WaterAnalysisResult> CheckPh(double phValue, TypeWaterAnalysisResult alkalinityTypeResult)
        {
            // 17/12/2020 Coger valores alto, ideal, bajo de PH
            WaterAnalysisConstant phConstant = await _databaseService.GetWaterAnalysisConstantByTypeAsync(TypeWaterAnalysisConstant.Ph);
            WaterAnalysisResult waterAnalysisResult = new WaterAnalysisResult() { AnalysisName = "PH", ValueToChange = ConverterUtil.GetDoubleStringOneDecimals(phValue) };

            // Distance from ideal on either side, computed before classification so both dosing
            // helpers receive it as a positive gap.
            double equilibriumPh = 0;

            if (phValue <= phConstant.IdealValue)
            {
                equilibriumPh = phConstant.IdealValue - phValue;
            }
            else
            {
                equilibriumPh = phValue - phConstant.IdealValue;
            }

            // 17/12/2020 PhAlto
            if (phValue > phConstant.HighValue)
            {
                waterAnalysisResult.IsSuccess = false;
                PhMethodToDownload(waterAnalysisResult, equilibriumPh, phValue);
            }
            else if (phValue < phConstant.LowValue) // 17/12/2020 PhBajo
            {
                waterAnalysisResult.IsSuccess = false;
                // The alkalinity type comes from the earlier CheckAlkanility result, not from this
                // reading.
                PhMethodToUpload(waterAnalysisResult, equilibriumPh, phValue, alkalinityTypeResult);
            }
            else
            {
                waterAnalysisResult.IsSuccess = true;
                waterAnalysisResult.TypeWaterAnalysisResult = TypeWaterAnalysisResult.Medium;
            }

            return waterAnalysisResult;
        }

        private void PhMethodToDownload(WaterAnalysisResult waterAnalysisResult, double equilibriumValue, double phValue)
        {
            waterAnalysisResult.TypeWaterAnalysisResult = TypeWaterAnalysisResult.High;
            // Counts 0.1 pH steps in the gap; the gap's own rounding can leave it a hair under a
            // whole step (7.8 - 7.4 gives 3.99...).
            double multiplyFor01 = equilibriumValue / 0.1;
            // For example, a pH of 7.8 with an ideal of 7.4 in a 50 m³ pool gives about 7.5 × 50 ×
            // 4 / 2 = 750 grams.
            double addPhLessInGrams = (7.5 * _poolCapacity * multiplyFor01) / 2;

            waterAnalysisResult.ProductName = "ph_less";
            waterAnalysisResult.ProductShopUrl = "https://www.poolshop.example/producto/minorador-ph-granulado-ctx-10-ph-cubo-de-15-kg/";
            waterAnalysisResult.AmbProcedureId = 2312;
            waterAnalysisResult.ImportantMessage = "Recomendamos <b>prescindir del baño </b>hasta que este valor sea corregido";
            waterAnalysisResult.SolutionMessage = "Para normalizar el valor de PH, <b>añade " + ConverterUtil.GetDoubleStringWithoutDecimals(addPhLessInGrams) + " gramos de Ph- o pH-Minus</b>";
        }

        private void PhMethodToUpload(WaterAnalysisResult waterAnalysisResult, double equilibriumValue, double phValue, TypeWaterAnalysisResult alkalinityTypeResult)
        {
            waterAnalysisResult.TypeWaterAnalysisResult = TypeWaterAnalysisResult.Low;
            double addPhPlusInGrams = 0;

            // Starts at 0 and becomes 2312 only when a pH-up dose is given; with low alkalinity,
            // the product name and shop link also stay unset.
            waterAnalysisResult.AmbProcedureId = 0;

            if (alkalinityTypeResult != TypeWaterAnalysisResult.Low)
            {
                waterAnalysisResult.AmbProcedureId = 2312;
                double multiplyFor01 = equilibriumValue / 0.1;
                // Same rate as the pH-down dose: a pH of 7.0 with an ideal of 7.4 in a 50 m³ pool
                // gives about 750 grams.
                addPhPlusInGrams = (7.5 * _poolCapacity * multiplyFor01) / 2;

                waterAnalysisResult.ProductName = "ph_plus";
                waterAnalysisResult.ProductShopUrl = "https://www.poolshop.example/producto/incrementador-ph-granulado-ctx-20/";
            }

            waterAnalysisResult.ImportantMessage = "Recomendamos <b>prescindir del baño </b>hasta que este valor sea corregido";

            // 17/12/2020 Si Alca es bajo, solo mostrar subir Alca+
            if (alkalinityTypeResult == TypeWaterAnalysisResult.Low)
            {
                waterAnalysisResult.SolutionMessage = "Estabilizar primero el valor de la Alcalinidad (con los valores arriba indicados) y volver a realizar el análisis transcurridas un <b>mínimo de 4 horas.</b>";
                // Returns early so that the dose message below, which would show 0 grams, is never
                // built for low alkalinity.
                return;
            }

            waterAnalysisResult.SolutionMessage = "Para normalizar el valor de PH, <b>añade " + ConverterUtil.GetDoubleStringWithoutDecimals(addPhPlusInGrams) + " gramos de Ph+ o pH-Plus</b>";
        }

        private async Task<WaterAnalysisResult> CheckChlorine(double chlorineValue)
        {
            // 17/12/2020 Coger valores alto, ideal, bajo de Cloro
            WaterAnalysisConstant chlorineConstant = await _databaseService.GetWaterAnalysisConstantByTypeAsync(TypeWaterAnalysisConstant.Chlorine);
            WaterAnalysisResult waterAnalysisResult = new WaterAnalysisResult() { AnalysisName = "Cloro Libre", ValueToChange = ConverterUtil.GetDoubleStringOneDecimals(chlorineValue) };

            // 17/12/2020 CloroAlto
            if (chlorineValue > chlorineConstant.HighValue)
            {
                waterAnalysisResult.IsSuccess = false;
                ChlorineMethodToDownload(waterAnalysisResult, chlorineConstant, chlorineValue);
            }
            else if (chlorineValue < chlorineConstant.LowValue) // 17/12/2020 CloroBajo
            {
                waterAnalysisResult.IsSuccess = false;
                ChlorineMethodToUpload(waterAnalysisResult, chlorineConstant, chlorineValue);
            }
            else
            {
                waterAnalysisResult.IsSuccess = true;
                waterAnalysisResult.TypeWaterAnalysisResult = TypeWaterAnalysisResult.Medium;
            }

            return waterAnalysisResult;
        }

        private void ChlorineMethodToDownload(WaterAnalysisResult waterAnalysisResult, WaterAnalysisConstant chlorineConstant, double chlorineValue)
        {
            waterAnalysisResult.TypeWaterAnalysisResult = TypeWaterAnalysisResult.High;

            // 17/12/2020 (CloroMedido - Cloro ideal) / 0.50
            double multiplyFor05 = (chlorineValue - chlorineConstant.IdealValue) / 0.5;

            // One gram per cubic metre for each 0.5 step above ideal: a reading of 3.0 with an
            // ideal of 1.5 in a 50 m³ pool gives 1 × 50 × 3 = 150 grams.
            double addChlorLessInGrams = 1 * _poolCapacity * multiplyFor05;

            waterAnalysisResult.ProductName = "cloro_less";
            waterAnalysisResult.ProductShopUrl = "https://www.poolshop.example/producto/neutralizador-de-cloro-y-bromo-ctx-12-cubo-de-6-kg/ ";
            waterAnalysisResult.AmbProcedureId = 2312;
            waterAnalysisResult.ImportantMessage = "Recomendamos <b>prescindir del baño </b>hasta que este valor sea corregido";
            waterAnalysisResult.SolutionMessage = "Para normalizar el valor, <b>añade " + ConverterUtil.GetDoubleStringWithoutDecimals(addChlorLessInGrams) + " gramos de Neutralizador de Cloro y Bromo</b>";
            waterAnalysisResult.WarningMessage = "Una vez hayas vertido en la piscina las cantidades indicadas de productos, espera 24 horas para realizar el próximo análisis.";
            waterAnalysisResult.Note = "Si quieres bajar el cloro de forma natural (si puedes esperar), desconecta el clorador y deja ventilar la piscina sin lona al menos 4 días";
        }

        private void ChlorineMethodToUpload(WaterAnalysisResult waterAnalysisResult, WaterAnalysisConstant chlorineConstant, double chlorineValue)
        {
            waterAnalysisResult.TypeWaterAnalysisResult = TypeWaterAnalysisResult.Low;

            // 17/12/2020 CloroBajo
            int addChlorPlusInGrams = GetChlorineInGramsByValueToUpload(chlorineValue);

            waterAnalysisResult.ProductName = "cloro_plus";
            waterAnalysisResult.ProductShopUrl = "https://www.poolshop.example/producto/cloro-rapido-de-choque-dicloro-granulado-clorshock-ctx-200gr-cubo-de-5-kg/";
            waterAnalysisResult.AmbProcedureId = 2312;
            waterAnalysisResult.ImportantMessage = "Recomendamos <b>prescindir del baño </b>hasta que este valor sea corregido";
            waterAnalysisResult.SolutionMessage = "Para normalizar el valor, <b>añade " + ConverterUtil.GetDoubleStringWithoutDecimals(addChlorPlusInGrams) + " gramos de ClorShock o Chloryte</b>";
            waterAnalysisResult.WarningMessage = "Una vez hayas vertido en la piscina las cantidades indicadas de productos, espera 24 horas para realizar el próximo análisis.";
        }

        private int GetChlorineInGramsByValueToUpload(double chlorineValue)
        {
            double addChlorPlusInGrams = 0;

            // 17/12/2020 6 gramos por m3 de piscina para valores significativamente bajos (menores de 0.5ppm)
            if (chlorineValue < 0.5)
            {
                addChlorPlusInGrams = 6 * _poolCapacity;
            }
            else // 17/12/2020 5 gramos por m3 de piscina para valores menores del mínimo
            {
                addChlorPlusInGrams = 5 * _poolCapacity;
            }

            // The cast truncates toward zero: a 12.5 m³ pool at 5 grams per cubic metre gives
            // 62.5, which becomes 62.
            return (int)addChlorPlusInGrams;
        }

        /// <summary>
        /// Flow of the drain pump in litres per hour for its power in CV (1, 0,75 or 0,5, the
        /// profile's choices); a power below 0,75 (0 without a profile) takes the smallest pump,
        /// so the divisor is never 0.
        /// </summary>
        private int GetStabilizerDiviverByDrainPump()
        {
            // Thresholds are inclusive: exactly 1 CV takes the 18000 divisor, and exactly 0.75 CV
            // takes 14000.
            if (_drainPump >= 1)
                return 18000;

            if (_drainPump >= 0.75)
                return 14000;

            return 10000;
        }
    }
}
