/*
 * Computes material quantities for cloth, baseboard, carpet and tile from a list of ScaleDimension
 * rows and a ScaleCalculationSetting. Each public calculation sums the relevant row fields into
 * totals and turns them into several candidate results, such as unrounded values, values with the
 * loss rate, values rounded up to purchase units, piece counts and case counts. These are kept in
 * a private _returnScale holder, and the method returns the one chosen by the integer type and
 * unit codes cast to enums. Codes matching no case fall through every switch and yield 0. ClothB
 * and Tile classify rows through GetPosition and GetKubun, which turn a row's field into an enum
 * key string, and Tile rounds each room to half tiles through _ceiling.
 */
namespace PeldeRel.Tools
{
    using System;
    using System.Collections.Generic;

    using PeldeRel.Helpers;
    using PeldeRel.Models;

    public class ScaleCalculationTool
    {
        /// <summary>
        /// Shared by every method: the five calculations log start, end and the stack trace of any
        /// exception before rethrowing it, while GetPosition and GetKubun log a failure and return
        /// a default pair instead.
        /// </summary>
        private static NLog.Logger _logger
            = NLog.LogManager.GetCurrentClassLogger();

        #region internal class
        /// <summary>
        /// Scratch holder for one calculation: each public method fills only the fields its
        /// formulas need, leaves the rest at 0, and then reads one field back according to type and
        /// unit. A new instance is created on every call, so nothing carries over between calls.
        /// </summary>
        private class _returnScale
        {
            /// <summary>
            /// In ClothA and ClothB the s fields are the plain fields times EffectiveWidth / 100,
            /// except ClothB's Ds; Carpet fills only the s fields; in Baseboard and Tile the m
            /// fields are piece counts and the c fields case counts; only Tile fills the k fields.
            /// </summary>
            public double A;
            public double As;
            public double B;
            public double Bs;
            public double C;
            public double Cs;
            public double D;
            public double Ds;
            public double Am;
            public double Bm;
            public double Cm;
            public double Dm;
            public double Bk;
            public double Bmk;
            public double Bck;
            public double Ac;
            public double Bc;
            public double Cc;
            public double Dc;
        }
        #endregion

        #region internal
        /// <summary>
        /// Adds parameter2 percent to parameter1: 250 with 10 gives 250 × 110 / 100 = 275. A zero
        /// rate returns parameter1 unchanged and a negative rate reduces it.
        /// </summary>
        private static double _internalCalculation(double parameter1, double parameter2)
        {
            return parameter1 * (100 + parameter2) / 100;
        }
        /// <summary>
        /// Divides parameter1 by parameter2, rounds the quotient up to one decimal place, takes its
        /// absolute value and then snaps it up to the next half unit: 2450 / 300 = 8.166… becomes
        /// 8.2 and then 8.5, while 1750 / 300 = 5.833… becomes 5.9 and then 6. A zero divisor skips
        /// all of this and returns 0.
        /// </summary>
        private static double _ceiling(double parameter1, double parameter2)
        {
            double returnValue = 0;
            // Math.Pow(10, -1) is 0.1, so dividing by it, taking the ceiling and multiplying back
            // rounds up at the first decimal place.
            double target = Math.Pow(10, -1);

            if (parameter2 != 0)
            {
                // Math.Abs is applied after the ceiling, so a negative quotient is first rounded
                // toward zero and then made positive; the result is never negative.
                returnValue = Math.Abs(Math.Ceiling(parameter1 / parameter2 / target) * target);

                // The cast to int keeps only the whole part, so this difference is the fraction
                // that decides the half-unit snap; the whole part is added back below.
                double valueDecimal = returnValue - (int)returnValue;

                // A fraction up to and including 0.5 becomes 0.5 and anything above it becomes a
                // whole unit, so 8.5 stays 8.5 while 8.6 becomes 9.
                if (valueDecimal == 0)
                {
                    valueDecimal = 0;
                }
                else if (valueDecimal <= 0.5)
                {
                    valueDecimal = 0.5;
                }
                else
                {
                    valueDecimal = 1;
                }

                returnValue = (int)returnValue + valueDecimal;
            }

            return returnValue;
        }
        #endregion

        #region ScaleCalculation
        /// <summary>
        /// Sums Length × Number into a plain total and Number × CuttingOff into a cut total over
        /// all rows. Actual returns the plain total over 100, Loss the plain total with the loss
        /// rate rounded up to a multiple of BuyUnit, Integration the cut total rounded up the same
        /// way without loss, and IntegrationLoss the cut total with loss, rounded up. Unit M
        /// returns that length and M2 multiplies it by EffectiveWidth / 100. An empty list gives 0
        /// for every result.
        /// </summary>
        public static double ClothA(int type, int unit, ScaleCalculationSetting scaleCalculation, List<ScaleDimension> scaleDimensionList)
        {
            // The runtime name of the current method is logged, so start and end entries show
            // which calculation ran.
            _logger.Info(System.Reflection.MethodBase.GetCurrentMethod().Name + " start ");
            double returnValue = 0;

            try
            {
                double SSquare = 0;
                double SDecimal = 0;

                foreach (ScaleDimension scaleDimension in scaleDimensionList)
                {
                    // A null Length or Number counts as 0, so such a row adds nothing to this
                    // total; CuttingOff is used without a null fallback.
                    SSquare = SSquare + (scaleDimension.Length ?? 0) * (scaleDimension.Number ?? 0);
                    SDecimal = SDecimal + (scaleDimension.Number ?? 0) * scaleDimension.CuttingOff;
                }

                double parmBuyUnit = scaleCalculation.BuyUnit;
                // A zero BuyUnit is replaced by 1 so the rounding below never divides by zero;
                // with 1, results are rounded up to whole units before the division by 100.
                parmBuyUnit = parmBuyUnit == 0 ? 1 : parmBuyUnit;
                double parmLossRate = scaleCalculation.LossRate;
                double parmEffectiveWidth = scaleCalculation.EffectiveWidth;

                // Rounds up to a multiple of BuyUnit: a plain total of 250 with LossRate 10 and
                // BuyUnit 50 gives 275 / 50 = 5.5, plus 0.999 truncates to 6, times 50 is 300, and
                // dividing by 100 gives A = 3. Adding 0.999 before truncating rounds up any
                // fraction larger than about 0.001 and drops smaller ones.
                var _returnScale = new _returnScale()
                {
                    A = Math.Truncate(_internalCalculation(SSquare, parmLossRate) / parmBuyUnit + 0.999) * parmBuyUnit / 100
                };
                // EffectiveWidth is divided by 100 here, so A = 3 with EffectiveWidth 90 gives As
                // = 2.7.
                _returnScale.As = _returnScale.A * parmEffectiveWidth / 100;

                // B rounds the cut total up to a multiple of BuyUnit without loss, while C applies
                // the loss rate before rounding, so with LossRate 0 B and C are equal.
                _returnScale.B = Math.Truncate(SDecimal / parmBuyUnit + 0.999) * parmBuyUnit / 100;
                _returnScale.Bs = _returnScale.B * parmEffectiveWidth / 100;

                _returnScale.C = Math.Truncate(_internalCalculation(SDecimal, parmLossRate) / parmBuyUnit + 0.999) * parmBuyUnit / 100;
                _returnScale.Cs = _returnScale.C * parmEffectiveWidth / 100;

                // D is the plain total with no loss and no rounding, only divided by 100.
                _returnScale.D = SSquare / 100;
                _returnScale.Ds = _returnScale.D * parmEffectiveWidth / 100;

                // type and unit arrive as ints and are cast to enums without a check; a value
                // matching no case leaves returnValue at 0 instead of raising an error.
                switch ((Enums.Dlengths.CrCalculatingType)type)
                {
                    case Enums.Dlengths.CrCalculatingType.Actual:
                        {
                            switch ((Enums.Dlengths.CrCalculatingUnit)unit)
                            {
                                case Enums.Dlengths.CrCalculatingUnit.M:
                                    returnValue = _returnScale.D;
                                    break;
                                case Enums.Dlengths.CrCalculatingUnit.M2:
                                    returnValue = _returnScale.Ds;
                                    break;
                            }
                            break;
                        }
                    case Enums.Dlengths.CrCalculatingType.Loss:
                        {
                            switch ((Enums.Dlengths.CrCalculatingUnit)unit)
                            {
                                case Enums.Dlengths.CrCalculatingUnit.M:
                                    returnValue = _returnScale.A;
                                    break;
                                case Enums.Dlengths.CrCalculatingUnit.M2:
                                    returnValue = _returnScale.As;
                                    break;
                            }
                            break;
                        }
                    case Enums.Dlengths.CrCalculatingType.Integration:
                        {
                            switch ((Enums.Dlengths.CrCalculatingUnit)unit)
                            {
                                case Enums.Dlengths.CrCalculatingUnit.M:
                                    returnValue = _returnScale.B;
                                    break;
                                case Enums.Dlengths.CrCalculatingUnit.M2:
                                    returnValue = _returnScale.Bs;
                                    break;
                            }
                            break;
                        }
                    case Enums.Dlengths.CrCalculatingType.IntegrationLoss:
                        {
                            switch ((Enums.Dlengths.CrCalculatingUnit)unit)
                            {
                                case Enums.Dlengths.CrCalculatingUnit.M:
                                    returnValue = _returnScale.C;
                                    break;
                                case Enums.Dlengths.CrCalculatingUnit.M2:
                                    returnValue = _returnScale.Cs;
                                    break;
                            }
                            break;
                        }
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                // The error is logged and the exception propagates to the caller; the finally
                // block still writes the end entry.
                _logger.Error(ex.StackTrace);
                throw ex;
            }
            finally
            {
                _logger.Info(System.Reflection.MethodBase.GetCurrentMethod().Name + " end ");
            }
        }
        /// <summary>
        /// Classifies each row by Position: Wall and BelowTheWaist rows add to three totals and
        /// Aperture rows subtract from them, while rows with a null Position, a non-numeric key or
        /// any other position are skipped. The totals are CrHeight × CrWidth, CuttingOffB × NumberB
        /// (cut) and CrHeight × NumberB (height). Loss and Actual M use the height total, and
        /// Integration and IntegrationLoss use the cut total, with the same BuyUnit rounding and
        /// EffectiveWidth scaling as ClothA. Actual M2 instead returns the CrHeight × CrWidth total
        /// over 10000.
        /// </summary>
        public static double ClothB(int type, int unit, ScaleCalculationSetting scaleCalculation, List<ScaleDimension> scaleDimensionList)
        {
            _logger.Info(System.Reflection.MethodBase.GetCurrentMethod().Name + " start ");
            double returnValue = 0;

            try
            {
                double SSquare = 0;
                double SDecimal = 0;
                double SDecimalOnly = 0;

                foreach (ScaleDimension item in scaleDimensionList)
                {
                    if (item.Position != null)
                    {
                        // GetPosition accepts either a KeyValuePair<string, string> or a
                        // display-name string and returns the enum's integer as the key, which is
                        // parsed back into the enum below.
                        KeyValuePair<string, string> Position = GetPosition(item.Position);

                        if (ValidationNumeric.IsNumeric(Position.Key))
                        {
                            // The parsed integer is cast to the enum without checking that it is a
                            // defined member; an undefined value matches no case and the row is
                            // ignored.
                            switch ((Enums.Dlengths.Position)int.Parse(Position.Key))
                            {
                                case Enums.Dlengths.Position.Wall:
                                case Enums.Dlengths.Position.BelowTheWaist:
                                    SSquare = SSquare + (item.CrHeight ?? 0) * (item.CrWidth ?? 0);
                                    SDecimal = SDecimal + item.CuttingOffB * (item.NumberB ?? 0);
                                    SDecimalOnly = SDecimalOnly + (item.CrHeight ?? 0) * (item.NumberB ?? 0);
                                    break;
                                case Enums.Dlengths.Position.Aperture:
                                    // Aperture rows subtract, so totals turn negative when they
                                    // outweigh the wall rows; the rounding below then truncates
                                    // toward zero, so -2.5 plus 0.999 becomes -1.
                                    SSquare = SSquare - (item.CrHeight ?? 0) * (item.CrWidth ?? 0);
                                    SDecimal = SDecimal - item.CuttingOffB * (item.NumberB ?? 0);
                                    SDecimalOnly = SDecimalOnly - (item.CrHeight ?? 0) * (item.NumberB ?? 0);
                                    break;
                            }
                        }
                    }
                }

                double parmBuyUnit = scaleCalculation.BuyUnit;
                parmBuyUnit = parmBuyUnit == 0 ? 1 : parmBuyUnit;
                double parmLossRate = scaleCalculation.LossRate;
                double parmEffectiveWidth = scaleCalculation.EffectiveWidth;

                // Unlike ClothA, A here starts from the CrHeight × NumberB total, not from a
                // width-based total.
                var _returnScale = new _returnScale()
                {
                    A = Math.Truncate(_internalCalculation(SDecimalOnly, parmLossRate) / parmBuyUnit + 0.999) * parmBuyUnit / 100
                };
                _returnScale.As = _returnScale.A * parmEffectiveWidth / 100;

                _returnScale.B = Math.Truncate(SDecimal / parmBuyUnit + 0.999) * parmBuyUnit / 100;
                _returnScale.Bs = _returnScale.B * parmEffectiveWidth / 100;

                _returnScale.C = Math.Truncate(_internalCalculation(SDecimal, parmLossRate) / parmBuyUnit + 0.999) * parmBuyUnit / 100;
                _returnScale.Cs = _returnScale.C * parmEffectiveWidth / 100;

                // D and Ds come from different totals: D is the height total over 100, while Ds is
                // the CrHeight × CrWidth total over 10000 and is derived neither from D nor from
                // EffectiveWidth.
                _returnScale.D = SDecimalOnly / 100;
                _returnScale.Ds = SSquare / 10000;

                switch ((Enums.Dlengths.CrCalculatingType)type)
                {
                    case Enums.Dlengths.CrCalculatingType.Actual:
                        {
                            switch ((Enums.Dlengths.CrCalculatingUnit)unit)
                            {
                                case Enums.Dlengths.CrCalculatingUnit.M:
                                    returnValue = _returnScale.D;
                                    break;
                                case Enums.Dlengths.CrCalculatingUnit.M2:
                                    returnValue = _returnScale.Ds;
                                    break;
                            }
                            break;
                        }
                    case Enums.Dlengths.CrCalculatingType.Loss:
                        {
                            switch ((Enums.Dlengths.CrCalculatingUnit)unit)
                            {
                                case Enums.Dlengths.CrCalculatingUnit.M:
                                    returnValue = _returnScale.A;
                                    break;
                                case Enums.Dlengths.CrCalculatingUnit.M2:
                                    returnValue = _returnScale.As;
                                    break;
                            }
                            break;
                        }
                    case Enums.Dlengths.CrCalculatingType.Integration:
                        {
                            switch ((Enums.Dlengths.CrCalculatingUnit)unit)
                            {
                                case Enums.Dlengths.CrCalculatingUnit.M:
                                    returnValue = _returnScale.B;
                                    break;
                                case Enums.Dlengths.CrCalculatingUnit.M2:
                                    returnValue = _returnScale.Bs;
                                    break;
                            }
                            break;
                        }
                    case Enums.Dlengths.CrCalculatingType.IntegrationLoss:
                        {
                            switch ((Enums.Dlengths.CrCalculatingUnit)unit)
                            {
                                case Enums.Dlengths.CrCalculatingUnit.M:
                                    returnValue = _returnScale.C;
                                    break;
                                case Enums.Dlengths.CrCalculatingUnit.M2:
                                    returnValue = _returnScale.Cs;
                                    break;
                            }
                            break;
                        }
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.StackTrace);
                throw ex;
            }
            finally
            {
                _logger.Info(System.Reflection.MethodBase.GetCurrentMethod().Name + " end ");
            }
        }
        /// <summary>
        /// Sums LengthBoard and CuttingOffBoard over all rows, then turns each total into a count
        /// of EffectiveLength pieces, rounded up, and a count of cases of CaseQuantity pieces,
        /// rounded up again. For Loss, Integration and IntegrationLoss, unit M returns the piece
        /// count × EffectiveLength / 100, but for Actual it returns the unrounded length total /
        /// 100. Stick and Page return piece counts, and Casebox and Box return case counts.
        /// </summary>
        public static double Baseboard(int type, int unit, ScaleCalculationSetting scaleCalculation, List<ScaleDimension> scaleDimensionList)
        {
            _logger.Info(System.Reflection.MethodBase.GetCurrentMethod().Name + " start ");
            double returnValue = 0;

            try
            {
                double LinearMetres = 0;
                double LinearDecimal = 0;

                foreach (ScaleDimension item in scaleDimensionList)
                {
                    LinearMetres = LinearMetres + (item.LengthBoard ?? 0);
                    LinearDecimal = LinearDecimal + item.CuttingOffBoard;
                }

                double parmEffectiveLength = scaleCalculation.EffectiveLength;
                // A zero EffectiveLength and a zero CaseQuantity are each replaced by 1, so the
                // divisions below never divide by zero; with both at 1 the piece counts are just
                // the totals rounded up.
                parmEffectiveLength = parmEffectiveLength == 0 ? 1 : parmEffectiveLength;
                double parmLossRate = scaleCalculation.LossRate;
                double caseQuantity = scaleCalculation.CaseQuantity;
                caseQuantity = caseQuantity == 0 ? 1 : caseQuantity;

                // A length total of 1000 with LossRate 5 and EffectiveLength 400 gives 1050 / 400
                // = 2.625, rounded up to Am = 3 pieces, and A = 3 × 400 / 100 = 12.
                var _returnScale = new _returnScale()
                {
                    Am = Math.Truncate(_internalCalculation(LinearMetres, parmLossRate) / parmEffectiveLength + 0.999)
                };
                _returnScale.A = _returnScale.Am * parmEffectiveLength / 100;

                _returnScale.Bm = Math.Truncate(LinearDecimal / parmEffectiveLength + 0.999);
                _returnScale.B = _returnScale.Bm * parmEffectiveLength / 100;

                _returnScale.Cm = Math.Truncate(_internalCalculation(LinearDecimal, parmLossRate) / parmEffectiveLength + 0.999);
                _returnScale.C = _returnScale.Cm * parmEffectiveLength / 100;

                _returnScale.Dm = Math.Truncate(LinearMetres / parmEffectiveLength + 0.999);

                // Case counts round up from the already rounded piece counts, so 3 pieces with
                // CaseQuantity 2 gives 1.5, which becomes 2 cases.
                _returnScale.Ac = Math.Truncate(_returnScale.Am / caseQuantity + 0.999);
                _returnScale.Bc = Math.Truncate(_returnScale.Bm / caseQuantity + 0.999);
                _returnScale.Cc = Math.Truncate(_returnScale.Cm / caseQuantity + 0.999);
                _returnScale.Dc = Math.Truncate(_returnScale.Dm / caseQuantity + 0.999);

                // D is the raw length total over 100 and is not rounded, unlike Dm and Dc.
                _returnScale.D = LinearMetres / 100;

                switch ((Enums.Dlengths.BbCalculatingType)type)
                {
                    case Enums.Dlengths.BbCalculatingType.Actual:
                        {
                            switch ((Enums.Dlengths.BbCalculatingUnit)unit)
                            {
                                case Enums.Dlengths.BbCalculatingUnit.M:
                                    returnValue = _returnScale.D;
                                    break;
                                case Enums.Dlengths.BbCalculatingUnit.Stick:
                                case Enums.Dlengths.BbCalculatingUnit.Page:
                                    returnValue = _returnScale.Dm;
                                    break;
                                case Enums.Dlengths.BbCalculatingUnit.Casebox:
                                case Enums.Dlengths.BbCalculatingUnit.Box:
                                    returnValue = _returnScale.Dc;
                                    break;
                            }
                            break;
                        }
                    case Enums.Dlengths.BbCalculatingType.Loss:
                        {
                            switch ((Enums.Dlengths.BbCalculatingUnit)unit)
                            {
                                case Enums.Dlengths.BbCalculatingUnit.M:
                                    returnValue = _returnScale.A;
                                    break;
                                case Enums.Dlengths.BbCalculatingUnit.Stick:
                                case Enums.Dlengths.BbCalculatingUnit.Page:
                                    returnValue = _returnScale.Am;
                                    break;
                                case Enums.Dlengths.BbCalculatingUnit.Casebox:
                                case Enums.Dlengths.BbCalculatingUnit.Box:
                                    returnValue = _returnScale.Ac;
                                    break;
                            }
                            break;
                        }
                    case Enums.Dlengths.BbCalculatingType.Integration:
                        {
                            switch ((Enums.Dlengths.BbCalculatingUnit)unit)
                            {
                                case Enums.Dlengths.BbCalculatingUnit.M:
                                    returnValue = _returnScale.B;
                                    break;
                                case Enums.Dlengths.BbCalculatingUnit.Stick:
                                case Enums.Dlengths.BbCalculatingUnit.Page:
                                    returnValue = _returnScale.Bm;
                                    break;
                                case Enums.Dlengths.BbCalculatingUnit.Casebox:
                                case Enums.Dlengths.BbCalculatingUnit.Box:
                                    returnValue = _returnScale.Bc;
                                    break;
                            }
                            break;
                        }
                    case Enums.Dlengths.BbCalculatingType.IntegrationLoss:
                        {
                            switch ((Enums.Dlengths.BbCalculatingUnit)unit)
                            {
                                case Enums.Dlengths.BbCalculatingUnit.M:
                                    returnValue = _returnScale.C;
                                    break;
                                case Enums.Dlengths.BbCalculatingUnit.Stick:
                                case Enums.Dlengths.BbCalculatingUnit.Page:
                                    returnValue = _returnScale.Cm;
                                    break;
                                case Enums.Dlengths.BbCalculatingUnit.Casebox:
                                case Enums.Dlengths.BbCalculatingUnit.Box:
                                    returnValue = _returnScale.Cc;
                                    break;
                            }
                            break;
                        }
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.StackTrace);
                throw ex;
            }
            finally
            {
                _logger.Info(System.Reflection.MethodBase.GetCurrentMethod().Name + " end ");
            }
        }
        /// <summary>
        /// With isCarpet true, sums FinishWidth × LengthCarpet × NumberCarpet into a width total
        /// and the same product into a second total, except that rows with a null or zero
        /// FinishWidth use Sizing in its place in the second total only. With isCarpet false, it
        /// sums RoomVerticalSunRoom × RoomHorizontalSunRoom into the width total and leaves the
        /// second total at 0, so Integration and IntegrationLoss then return 0. Actual and Loss
        /// read the width total over 10000, without and with the loss rate, and Integration and
        /// IntegrationLoss read the second total the same way.
        /// </summary>
        public static double Carpet(int type, int unit, ScaleCalculationSetting scaleCalculation, List<ScaleDimension> scaleDimensionList, bool isCarpet = true)
        {
            _logger.Info(System.Reflection.MethodBase.GetCurrentMethod().Name + " start ");
            double returnValue = 0;

            try
            {
                double LinearMetresWidth = 0;
                double LinearHolds = 0;

                foreach (ScaleDimension item in scaleDimensionList)
                {
                    if (isCarpet)
                    {
                        LinearMetresWidth = LinearMetresWidth + ((item.FinishWidth ?? 0) * (item.LengthCarpet ?? 0) * (item.NumberCarpet ?? 0));

                        // A null or zero FinishWidth makes this row add nothing to the width
                        // total, yet it still adds LengthCarpet × Sizing × NumberCarpet to the
                        // second total.
                        if ((item.FinishWidth ?? 0) == 0)
                        {
                            LinearHolds = LinearHolds + ((item.LengthCarpet ?? 0) * (item.Sizing ?? 0) * (item.NumberCarpet ?? 0));
                        }
                        else
                        {
                            LinearHolds = LinearHolds + ((item.LengthCarpet ?? 0) * (item.FinishWidth ?? 0) * (item.NumberCarpet ?? 0));
                        }
                    }
                    else
                    {
                        LinearMetresWidth = LinearMetresWidth + (item.RoomVerticalSunRoom ?? 0) * (item.RoomHorizontalSunRoom ?? 0);
                    }
                }

                // No BuyUnit or rounding applies here, so carpet results can be fractional: a
                // width total of 200000 with LossRate 10 gives Ds = 20 and As = 20 × 110 / 100 =
                // 22.
                double parmLossRate = scaleCalculation.LossRate;

                var _returnScale = new _returnScale()
                {
                    As = LinearMetresWidth / 10000 * (100 + parmLossRate) / 100,
                    Bs = LinearHolds / 10000,
                    Cs = LinearHolds / 10000 * (100 + parmLossRate) / 100,
                    Ds = LinearMetresWidth / 10000
                };

                // Only the s fields are filled, and one is chosen by type; a type matching no case
                // returns 0.
                switch ((Enums.Dlengths.CaCalculatingType)type)
                {
                    case Enums.Dlengths.CaCalculatingType.Actual:
                        {
                            returnValue = _returnScale.Ds;
                            break;
                        }
                    case Enums.Dlengths.CaCalculatingType.Loss:
                        {
                            returnValue = _returnScale.As;
                            break;
                        }
                    case Enums.Dlengths.CaCalculatingType.Integration:
                        {
                            returnValue = _returnScale.Bs;
                            break;
                        }
                    case Enums.Dlengths.CaCalculatingType.IntegrationLoss:
                        {
                            returnValue = _returnScale.Cs;
                            break;
                        }
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.StackTrace);
                throw ex;
            }
            finally
            {
                _logger.Info(System.Reflection.MethodBase.GetCurrentMethod().Name + " end ");
            }
        }
        /// <summary>
        /// Classifies rows by Kubun: Floor rows add and Excluded rows subtract, while rows with a
        /// null Kubun, a non-numeric key or any other value are skipped. Three totals are kept:
        /// RoomHorizontalSun × RoomVerticalSun, the sum of NumberTile, and a per-row count found by
        /// snapping each side to half tiles with _ceiling and rounding their product up.
        /// TileDimensions squared is the divisor that turns the product total into piece counts,
        /// DeemedM2 scales that total for IntegrationDeemed, and each piece count is also divided
        /// by CaseQuantity and rounded up into a case count.
        /// </summary>
        public static double Tile(int type, int unit, ScaleCalculationSetting scaleCalculation, List<ScaleDimension> scaleDimensionList)
        {
            _logger.Info(System.Reflection.MethodBase.GetCurrentMethod().Name + " start ");
            double returnValue = 0;

            try
            {
                double SquareHorizontal = 0;
                double SumSquare = 0;
                double SumDeemedMetre = 0;

                int parmTileDimensions = scaleCalculation.TileDimensions;
                // A zero TileDimensions becomes 1, which also keeps _ceiling away from its
                // zero-divisor branch.
                parmTileDimensions = parmTileDimensions == 0 ? 1 : parmTileDimensions;

                foreach (ScaleDimension item in scaleDimensionList)
                {
                    if (item.Kubun != null)
                    {
                        KeyValuePair<string, string> Kubun = GetKubun(item.Kubun);

                        if (ValidationNumeric.IsNumeric(Kubun.Key))
                        {
                            switch ((Enums.Dlengths.Kubun)int.Parse(Kubun.Key))
                            {
                                case Enums.Dlengths.Kubun.Floor:
                                    SquareHorizontal = SquareHorizontal + (item.RoomHorizontalSun ?? 0) * (item.RoomVerticalSun ?? 0);
                                    SumSquare = SumSquare + (item.NumberTile ?? 0);
                                    // Each row is rounded on its own before summing: 2450 by 1750
                                    // with TileDimensions 300 snaps to 8.5 and 6, whose product 51
                                    // is added, whereas the same row's product total alone would
                                    // give about 47.6 pieces before rounding.
                                    SumDeemedMetre = SumDeemedMetre + Math.Truncate(_ceiling((item.RoomHorizontalSun ?? 0), parmTileDimensions) * _ceiling((item.RoomVerticalSun ?? 0), parmTileDimensions) + 0.999);
                                    break;
                                case Enums.Dlengths.Kubun.Excluded:
                                    SquareHorizontal = SquareHorizontal - (item.RoomHorizontalSun ?? 0) * (item.RoomVerticalSun ?? 0);
                                    SumSquare = SumSquare - (item.NumberTile ?? 0);
                                    // Excluded rows subtract their own rounded count, so the
                                    // per-row rounding happens before the subtraction.
                                    SumDeemedMetre = SumDeemedMetre - Math.Truncate(_ceiling((item.RoomHorizontalSun ?? 0), parmTileDimensions) * _ceiling((item.RoomVerticalSun ?? 0), parmTileDimensions) + 0.999);
                                    break;
                            }
                        }
                    }
                }

                double parmLossRate = scaleCalculation.LossRate;
                double caseQuantity = scaleCalculation.CaseQuantity;
                caseQuantity = caseQuantity == 0 ? 1 : caseQuantity;
                // With DeemedM2 at 0, Cm, C and Cc all come out as 0.
                double decidedMetre = scaleCalculation.DeemedM2;

                // A applies the loss rate and divides by 1000000 without rounding, whereas Am
                // rounds the same product with loss up to whole pieces of TileDimensions squared.
                var _returnScale = new _returnScale()
                {
                    A = _internalCalculation(SquareHorizontal, parmLossRate) / 1000000
                };
                // A product total of 4287500 with LossRate 5 and TileDimensions 300 gives 4501875
                // / 90000 = 50.02…, rounded up to Am = 51; with CaseQuantity 10, Ac = 6.
                _returnScale.Am = Math.Truncate(_internalCalculation(SquareHorizontal, parmLossRate) / (parmTileDimensions * parmTileDimensions) + 0.999);
                _returnScale.Ac = Math.Truncate(_returnScale.Am / caseQuantity + 0.999);

                // The product total over 1000000 is multiplied by DeemedM2 and rounded up to a
                // count, and C turns that count back by TileDimensions squared: 4.2875 × 11 =
                // 47.16… becomes Cm = 48 and C = 48 × 90000 / 1000000 = 4.32.
                _returnScale.Cm = Math.Truncate(SquareHorizontal / 1000000 * decidedMetre + 0.999);
                _returnScale.C = _returnScale.Cm * (parmTileDimensions * parmTileDimensions) / 1000000;
                _returnScale.Cc = Math.Truncate(_returnScale.Cm / caseQuantity + 0.999);

                // IntegrationSimple reads these k fields, which take the summed per-row counts
                // unchanged; the sum is already whole because each row was rounded.
                _returnScale.Bmk = SumDeemedMetre;
                _returnScale.Bk = _returnScale.Bmk * (parmTileDimensions * parmTileDimensions) / 1000000;
                _returnScale.Bck = Math.Truncate(_returnScale.Bmk / caseQuantity + 0.999);

                // Integration uses the NumberTile counts as entered, scaled by TileDimensions
                // squared for M2; only the case count is rounded.
                _returnScale.Bm = SumSquare;
                _returnScale.B = SumSquare * (parmTileDimensions * parmTileDimensions) / 1000000;
                _returnScale.Bc = Math.Truncate(SumSquare / caseQuantity + 0.999);

                // Actual returns the unrounded product total for M2 and rounded-up counts for
                // Page, Casebox and Box.
                _returnScale.D = SquareHorizontal / 1000000;
                _returnScale.Dm = Math.Truncate(SquareHorizontal / (parmTileDimensions * parmTileDimensions) + 0.999);
                _returnScale.Dc = Math.Truncate(_returnScale.Dm / caseQuantity + 0.999);

                // This switch handles five types; any other type, or a unit matching no case,
                // returns 0.
                switch ((Enums.Dlengths.PtCalculatingType)type)
                {
                    case Enums.Dlengths.PtCalculatingType.Actual:
                        {
                            switch ((Enums.Dlengths.PtCalculatingUnit)unit)
                            {
                                case Enums.Dlengths.PtCalculatingUnit.M2:
                                    returnValue = _returnScale.D;
                                    break;
                                case Enums.Dlengths.PtCalculatingUnit.Page:
                                    returnValue = _returnScale.Dm;
                                    break;
                                case Enums.Dlengths.PtCalculatingUnit.Casebox:
                                case Enums.Dlengths.PtCalculatingUnit.Box:
                                    returnValue = _returnScale.Dc;
                                    break;
                            }
                            break;
                        }
                    case Enums.Dlengths.PtCalculatingType.Loss:
                        {
                            switch ((Enums.Dlengths.PtCalculatingUnit)unit)
                            {
                                case Enums.Dlengths.PtCalculatingUnit.M2:
                                    returnValue = _returnScale.A;
                                    break;
                                case Enums.Dlengths.PtCalculatingUnit.Page:
                                    returnValue = _returnScale.Am;
                                    break;
                                case Enums.Dlengths.PtCalculatingUnit.Casebox:
                                case Enums.Dlengths.PtCalculatingUnit.Box:
                                    returnValue = _returnScale.Ac;
                                    break;
                            }
                            break;
                        }
                    case Enums.Dlengths.PtCalculatingType.Integration:
                        {
                            switch ((Enums.Dlengths.PtCalculatingUnit)unit)
                            {
                                case Enums.Dlengths.PtCalculatingUnit.M2:
                                    returnValue = _returnScale.B;
                                    break;
                                case Enums.Dlengths.PtCalculatingUnit.Page:
                                    returnValue = _returnScale.Bm;
                                    break;
                                case Enums.Dlengths.PtCalculatingUnit.Casebox:
                                case Enums.Dlengths.PtCalculatingUnit.Box:
                                    returnValue = _returnScale.Bc;
                                    break;
                            }
                            break;
                        }
                    case Enums.Dlengths.PtCalculatingType.IntegrationSimple:
                        {
                            switch ((Enums.Dlengths.PtCalculatingUnit)unit)
                            {
                                case Enums.Dlengths.PtCalculatingUnit.M2:
                                    returnValue = _returnScale.Bk;
                                    break;
                                case Enums.Dlengths.PtCalculatingUnit.Page:
                                    returnValue = _returnScale.Bmk;
                                    break;
                                case Enums.Dlengths.PtCalculatingUnit.Casebox:
                                case Enums.Dlengths.PtCalculatingUnit.Box:
                                    returnValue = _returnScale.Bck;
                                    break;
                            }
                            break;
                        }
                    case Enums.Dlengths.PtCalculatingType.IntegrationDeemed:
                        {
                            switch ((Enums.Dlengths.PtCalculatingUnit)unit)
                            {
                                case Enums.Dlengths.PtCalculatingUnit.M2:
                                    returnValue = _returnScale.C;
                                    break;
                                case Enums.Dlengths.PtCalculatingUnit.Page:
                                    returnValue = _returnScale.Cm;
                                    break;
                                case Enums.Dlengths.PtCalculatingUnit.Casebox:
                                case Enums.Dlengths.PtCalculatingUnit.Box:
                                    returnValue = _returnScale.Cc;
                                    break;
                            }
                            break;
                        }
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.StackTrace);
                throw ex;
            }
            finally
            {
                _logger.Info(System.Reflection.MethodBase.GetCurrentMethod().Name + " end ");
            }
        }
        /// <summary>
        /// First tries to unbox Position as a KeyValuePair&lt;string, string&gt; and returns it
        /// unchanged. If that fails, it treats Position as a display name and scans the members of
        /// Enums.Dlengths.Position, returning a pair of the matching member's integer as a string
        /// and its display name. If no name matches, or Position is neither a pair nor a string,
        /// the default pair, with null key and value, is returned.
        /// </summary>
        public static KeyValuePair<string, string> GetPosition(object Position)
        {
            KeyValuePair<string, string> returnValue = new KeyValuePair<string, string>();

            try
            {
                try
                {
                    // An unboxing cast succeeds only for a boxed pair of exactly this type; any
                    // other input, a string included, throws and is handled by the fallback below.
                    returnValue = (KeyValuePair<string, string>)Position;
                }
                catch
                {
                    foreach (Enums.Dlengths.Position item in Enum.GetValues(typeof(Enums.Dlengths.Position)))
                    {
                        int key = (int)item;
                        string value = Enums.EnumDisplayName.GetName(item);

                        // The string cast throws for non-string input, and since it is thrown
                        // inside the inner catch, the outer catch logs it and the default pair is
                        // returned. The loop does not stop at a match, so when several members
                        // share a display name the last one wins.
                        if (value == (string)Position)
                        {
                            returnValue = new KeyValuePair<string, string>(key.ToString(), value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.StackTrace);
            }

            return returnValue;
        }
        /// <summary>
        /// Works like GetPosition but against Enums.Dlengths.Kubun, returning the member's integer
        /// as the key so Tile can parse it back into the enum; unmatched or unconvertible input
        /// yields the default pair, and a cast failure in the fallback is only logged.
        /// </summary>
        public static KeyValuePair<string, string> GetKubun(object Kubun)
        {
            KeyValuePair<string, string> returnValue = new KeyValuePair<string, string>();

            try
            {
                try
                {
                    returnValue = (KeyValuePair<string, string>)Kubun;
                }
                catch
                {
                    foreach (Enums.Dlengths.Kubun item in Enum.GetValues(typeof(Enums.Dlengths.Kubun)))
                    {
                        int key = (int)item;
                        string value = Enums.EnumDisplayName.GetName(item);

                        if (value == (string)Kubun)
                        {
                            returnValue = new KeyValuePair<string, string>(key.ToString(), value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.StackTrace);
            }

            return returnValue;
        }
        #endregion
    }
}
