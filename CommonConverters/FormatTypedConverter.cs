using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DataTypes;
using System.Linq;

namespace CommonConverters
{
	/// <summary>
	/// Converter for double values with typed units.
	/// <para>Converter takes array of 3 objects in list: double length, string unit and int type</para>
	/// </summary>
	public class FormatTypedConverter : IMultiValueConverter
	{
		#region Private Fields

		private int _type = 0;
		private static double _max = 1E20;
		private static SafeDictionary<Tuple<int, string>, string> _unitsToSplit;

		/// <summary>
		/// Dictionary with numerators for units that should be displayed as fraction
		/// </summary>
		private static SafeDictionary<Tuple<int, string>, uint> _unitDenominator;

		/// <summary>
		/// Dictionary with rounding decimal precisions for simple units
		/// </summary>
		private static SafeDictionary<Tuple<int, string>, uint> _unitDecimalPrecision;
		private static List<string> _allSeparators;
		private static List<string> _decimalSeparators;
		private static List<string> _groupSeparators;
		private static string _mainSeparator = " ";
		private static string _fractionMark = "/";
		private static string _minusMark = "-";

		#endregion

		#region Constructors

		/// <summary>
		/// Static constructor. Runs when first converter is created.
		/// </summary>
		static FormatTypedConverter()
		{
			_unitsToSplit = new SafeDictionary<Tuple<int, string>, string>();
			_unitDenominator = new SafeDictionary<Tuple<int, string>, uint>();
			_unitDecimalPrecision = new SafeDictionary<Tuple<int, string>, uint>();
			_allSeparators = new List<string>();
			_decimalSeparators = new List<string>();
			_groupSeparators = new List<string>();
			AddDefaultSeparators();
			AddDefaultSplits();
			AddDefaultPrecisions();
			AddDefaultDenominators();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Holds the last unit type seen by Convert or ConvertBack. It is passed by ref, so a later
		/// call reuses it when no type is bound.
		/// </summary>
		public int Type { get { return _type; } set { _type = value; } }

		/// <summary>
		/// Max value for simple units. For display in exponential form.
		/// </summary>
		public static double Max { get { return _max; } set { _max = value; } }

		/// <summary>
		/// All (include non-numeric) symbols that can be used as decimal separator
		/// </summary>
		public static System.Collections.ObjectModel.ReadOnlyCollection<string> AllSeparators { get { return new System.Collections.ObjectModel.ReadOnlyCollection<string>(_allSeparators); } }

		/// <summary>
		/// List of numeric separators that only group digits and should be removed.
		/// </summary>
		public static System.Collections.ObjectModel.ReadOnlyCollection<string> GroupSeparators { get { return new System.Collections.ObjectModel.ReadOnlyCollection<string>(_groupSeparators); } }

		/// <summary>
		/// List of numeric separators.
		/// </summary>
		public static System.Collections.ObjectModel.ReadOnlyCollection<string> DecimalSeparators { get { return new System.Collections.ObjectModel.ReadOnlyCollection<string>(_decimalSeparators); } }

		/// <summary>
		/// Units, that can be split into whole count and remainder.
		/// <para>(UnitType Type, string Unit)</para>
		/// </summary>
		public static IEnumerable<Tuple<int, string>> UnitsToSplit
		{ get
			{
				return _unitsToSplit.Keys;
			} 
		}

		/// <summary>
		/// Units, that can be used on the remainder of other unit.
		/// </summary>
		public static IEnumerable<string> SubUnits
		{ get
			{
				return _unitsToSplit.Values;
			} 
		}

		/// <summary>
		/// Units, that can be displayed as irreducible fraction.
		/// <para>(UnitType Type, string Unit)</para>
		/// </summary>
		public static IEnumerable<Tuple<int, string>> FractionUnits
		{ get
			{
				return _unitDenominator.Keys;
			} 
		}

		/// <summary>
		/// Units, that can be displayed as decimal with given number of digits after separator.
		/// <para>(UnitType Type, string Unit)</para>
		/// </summary>
		public static IEnumerable<Tuple<int, string>> PrecisionUnits
		{ get
			{
				return _unitDecimalPrecision.Keys;
			} 
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Returns remainder unit for specified unit, if defined, or unit itself.
		/// </summary>
		/// <param name="unit"></param>
		/// <returns></returns>
		public static string GetSplitSubUnit(Tuple<int, string> unit)
		{
			if (_unitsToSplit.ContainsKey(unit))
				return _unitsToSplit[unit];
			else
				return unit.Item2;
		}
		/// <summary>
		/// Returns integer denominator for specified <paramref name="unit"/>. If unit is not defined, returns 1.
		/// </summary>
		/// <param name="unit"></param>
		/// <returns></returns>
		public static uint GetDenominator(Tuple<int, string> unit)
		{
			if (_unitDenominator.ContainsKey(unit))
				return _unitDenominator[unit];
			else
				return 1;
		}

		/// <summary>
		/// Returns maximum digits count after decimal separator that should be displayed for specified <paramref name="unit"/>.
		/// Rounds value if decimals count is more than spcified.
		/// Removes all zeroes at the end if decimals.
		/// </summary>
		/// <param name="unit"></param>
		/// <returns></returns>
		public static uint GetDigitsAfterDot(Tuple<int, string> unit)
		{
			// Units without an entry fall back to 2 decimal places.
			if (_unitDecimalPrecision.ContainsKey(unit))
				return _unitDecimalPrecision[unit];
			else
				return 2;
		}

		public static string GetSplitSubUnit(int type, string unit) { return GetSplitSubUnit(new Tuple<int, string>(type, unit)); }
		public static uint GetDenominator(int type, string unit) { return GetDenominator(new Tuple<int, string>(type, unit)); }
		public static uint GetDigitsAfterDot(int type, string unit) { return GetDigitsAfterDot(new Tuple<int, string>(type, unit)); }

		#region Set values

		/// <summary>
		/// Adds new integer denominator for <paramref name="unit"/>. If <paramref name="unit"/> is already defined, do nothing.
		/// </summary>
		/// <param name="unit"></param>
		/// <param name="denominator"></param>
		public static void AddDenominator(Tuple<int, string> unit, uint denominator)
		{
			// A denominator of 0 or 1 means no fraction, so the entry is removed instead of
			// stored.
			if (denominator > 1)
			{
				if (!_unitDenominator.ContainsKey(unit))
					_unitDenominator.Add(unit, denominator);
			}
			else
				RemoveDenominator(unit);
		}
		/// <summary>
		/// Sets new integer denominator for <paramref name="unit"/>. If <paramref name="unit"/> is already defined, replaces denominator.
		/// If <paramref name="denominator"/> is less than one, removes specified <paramref name="unit"/> from fraction units.
		/// </summary>
		/// <param name="unit"></param>
		/// <param name="denominator"></param>
		public static void SetDenominator(Tuple<int, string> unit, uint denominator)
		{
			if (denominator > 1)
				_unitDenominator[unit] = denominator;
			else
				RemoveDenominator(unit);
		}
		/// <summary>
		/// Removes specified <paramref name="unit"/> from fraction units.
		/// </summary>
		/// <param name="unit"></param>
		public static void RemoveDenominator(Tuple<int, string> unit)
		{
			if (_unitDenominator.ContainsKey(unit))
				_unitDenominator.Remove(unit);
		}

		/// <summary>
		/// Clears all user settings for fraction units
		/// </summary>
		public static void ClearDenominator()
		{
			_unitDenominator.Clear();
		}

		/// <summary>
		/// Adds <paramref name="subUnit"/> as remainder unit for <paramref name="unit"/>. If <paramref name="unit"/> is already defined, do nothing.
		/// </summary>
		/// <param name="unit"></param>
		/// <param name="subUnit"></param>
		public static void AddUnitToSplit(Tuple<int, string> unit, string subUnit)
		{
			// A blank sub-unit, or one equal to the unit itself, would lead ConvertSplit into
			// endless recursion on the same unit, so the entry is removed.
			if (string.IsNullOrWhiteSpace(subUnit) || unit.Item2 == subUnit)
				RemoveUnitToSplit(unit);
			else
				if (!_unitsToSplit.ContainsKey(unit))
					_unitsToSplit.Add(unit, subUnit);
		}
		/// <summary>
		/// Sets <paramref name="subUnit"/> as remainder unit for <paramref name="unit"/>. If <paramref name="unit"/> is already defined, replaces sub-unit.
		/// </summary>
		/// <param name="unit"></param>
		/// <param name="subUnit"></param>
		public static void SetUnitToSplit(Tuple<int, string> unit, string subUnit)
		{
			if (string.IsNullOrWhiteSpace(subUnit) || unit.Item2 == subUnit)
				RemoveUnitToSplit(unit);
			else
				_unitsToSplit[unit] = subUnit;
		}
		/// <summary>
		/// Removes remainder for specified <paramref name="unit"/>
		/// </summary>
		/// <param name="unit"></param>
		public static void RemoveUnitToSplit(Tuple<int, string> unit)
		{
			if (_unitsToSplit.ContainsKey(unit))
				_unitsToSplit.Remove(unit);
		}

		/// <summary>
		/// Clears all user settings for splitted units
		/// </summary>
		public static void ClearUnitsToSplit()
		{
			_unitsToSplit.Clear();
		}

		/// <summary>
		/// Adds rounding <paramref name="digits"/> for <paramref name="unit"/>. If <paramref name="unit"/> is already defined, do nothing.
		/// </summary>
		/// <param name="unit"></param>
		/// <param name="digits"></param>
		public static void AddUnitDecimalPrecision(Tuple<int, string> unit, uint digits)
		{
			if (!_unitDecimalPrecision.ContainsKey(unit))
				_unitDecimalPrecision.Add(unit, digits);
		}
		/// <summary>
		/// Sets rounding <paramref name="digits"/> for <paramref name="unit"/>. If <paramref name="unit"/> is already defined, replaces digits.
		/// </summary>
		/// <param name="unit"></param>
		/// <param name="digits"></param>
		public static void SetUnitDecimalPrecision(Tuple<int, string> unit, uint digits)
		{
			_unitDecimalPrecision[unit] = digits;
		}
		/// <summary>
		/// Removes user setting for decimal precision of <paramref name="unit"/>
		/// </summary>
		/// <param name="unit"></param>
		public static void RemoveUnitDecimalPrecision(Tuple<int, string> unit)
		{
			if (_unitDecimalPrecision.ContainsKey(unit))
				_unitDecimalPrecision.Remove(unit);
		}

		/// <summary>
		/// Clears all user settings for units precision
		/// </summary>
		public static void ClearUnitDecimalPrecision()
		{
			_unitDecimalPrecision.Clear();
		}

		#endregion

		#region Universal methods

		/// <summary>
		/// Converts an array of 3 objects in list: double length, string unit and int type to string for display
		/// </summary>
		/// <param name="values">Array of 2 objects: double value, string unit</param>
		/// <param name="targetType">Return type</param>
		/// <param name="parameter">Include unit to string, or no</param>
		/// <param name="culture">Format properties</param>
		/// <returns></returns>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			return ConvertStatic(values, targetType, parameter, culture, ref _type);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			return ConvertBackStatic(value, targetTypes, parameter, culture, ref _type);
		}

		#endregion

		public static object ConvertStatic(object[] values, Type targetType, object parameter, CultureInfo culture, ref int type)
		{
			try
			{
				bool showUnit = true;
				if (!bool.TryParse(parameter as string, out showUnit))
					showUnit = true;
				double value = double.NaN;
				var unit = new Tuple<int, string>((int)UnitType.Unknown, string.Empty);
				//empty unit in dictionary for undefined <type> of UnitType(!)
				if (values.Length > 2) //convert, type and unit
				{
					if (values[2] is int)
					{
						// A non-int type keeps the previous type, which is passed by ref and kept
						// in the converter instance between calls.
						type = (int)values[2];
					}
					unit = new Tuple<int, string>(type, values[0] as string);
					if (values[1] is double)
					{
						value = (double)values[1];
					}
					else
					{
						if (!double.TryParse(values[1].ToString(), out value))
						{
							value = double.NaN;
						}
					}
				}
				else
				{
					if (values.Length > 0)
					{
						if (values[0] is double)
						{
							value = (double)values[0];
						}
						else
						{
							if (!double.TryParse(values[0].ToString(), out value))
							{
								value = double.NaN;
							}
						}
					}
				}
				// NaN and zero skip all rounding and splitting and print as a bare "0" or "NaN"
				// followed by the unit.
				if (double.IsNaN(value) || value == 0)
					return showUnit ?
						string.Format(culture, "{0,0:0}{1}{2}", value, _mainSeparator, unit.Item2) :
						string.Format(culture, "{0,0:0}", value);

				double abs = Math.Abs(value);
				// Values above Max, or below the unit's resolution, are shown in exponential form
				// so they do not round to zero or overflow the field.
				if (abs > Max || IsTooSmall(abs, unit))
					return showUnit ?
						string.Format(culture, "{0,0:0.00###E+0}{1}{2}", value, _mainSeparator, unit.Item2) :
						string.Format(culture, "{0,0:0.00###E+0}", value);

				// Split output such as feet and inches is produced only when the unit is shown.
				// Without the unit, the parts could not be told apart.
				if (_unitsToSplit.ContainsKey(unit) && showUnit)
				{
					return ConvertSplit(value, unit, culture);
				}
				else
				{
					return ConvertSimple(ref value, unit, culture, showUnit);
				}
			}
			catch
			{
				return "error";
			}
		}

		public static object[] ConvertBackStatic(object value, Type[] targetTypes, object parameter, CultureInfo culture, ref int type)
		{
			object[] res = new object[2];
			try
			{
				var val = value.ToString();
				List<string> usedUnits = null;
				// This normalizes the separators and wraps each recognized unit in spaces, so the
				// split below yields number, unit, number, unit, and so on.
				CorrectInput(ref val, ref usedUnits, culture);
				if (val == null)
				{
					res[1] = double.NaN;
					res[0] = string.Empty;
					return res;
				}
				var splitted = val.Split(new string[] { _mainSeparator }, StringSplitOptions.RemoveEmptyEntries);

				if (splitted.Length > 0)
				{
					double result;
					var noConversion = false;
					var firstValue = splitted[0];

					// The first token may be a plain number or a fraction such as "3/4". If it is
					// neither, the value is reported as NaN.
					if (!double.TryParse(firstValue, NumberStyles.Any, culture, out result) && !ProcessFraction(out result, splitted[0], culture))
						noConversion = true; //if not numerical, then do not check units

					// The sign comes from the leading number only. Later parts are added with the
					// same sign, so "-2 ' 6 \"" gives -2.5 ft, not -1.5. A leading "-0" counts as
					// negative, as the split display writes values between -1 and 0.
					double sign = double.IsNegative(result) ? -1 : 1;
					if (splitted.Length > 2 && !string.IsNullOrWhiteSpace(splitted[2]))
					{
						// A unit in the second position means a compound entry such as "5 ' 3 \"".
						// The remaining parts are converted back into the first unit.
						if (usedUnits.Contains(splitted[1]))
						{
							ConvertBackSplitted(ref result, splitted, sign, culture, usedUnits, ref type, 2); //process splitted
							res[0] = splitted[1];
						}
						else
						{
							res[0] = splitted[2];
							double add;
							// This handles "number fraction unit" such as "2 1/2 in". The unit is
							// then the third token.
							if (ProcessFraction(out add, splitted[1], culture)) //check case of fraction with Dot or comma
							{
								result += add * sign;
								noConversion = false;
							}
						

							if (splitted.Length > 3 && !string.IsNullOrWhiteSpace(splitted[3]))
							{
								if (UnitConverter.AllUnits.Contains(splitted[2]))
									ConvertBackSplitted(ref result, splitted, sign, culture, usedUnits, ref type, 3);
							}
						}
					}
					else if (splitted.Length > 1 && !string.IsNullOrWhiteSpace(splitted[1]))
					{
						double add;
						if (ProcessFraction(out add, splitted[1], culture))
						{
							result += add * sign;
							// A bare "1 1/2" has no unit, so the fraction is folded into the value
							// and the unit is left empty.
							res[0] = string.Empty; //not include fraction unit
						}
						else
							res[0] = splitted[1]; //include fraction as user entered
					}
					else if (targetTypes[0] == typeof(double))
						res[0] = noConversion ? double.NaN : result;
					else
						res[0] = string.Empty;

					// res[1] always holds the numeric value and res[0] the unit text. The binding
					// expects them in this order.
					res[1] = noConversion ? double.NaN : result;
					return res;
				}
				else
				{
					res[1] = double.NaN;
					res[0] = string.Empty;
					return res;
				}
			}
			catch
			{
				res[1] = double.NaN;
				res[0] = "error";
				return res;
			}
		}

		private static string ConvertSplit(double value, Tuple<int, string> unit, CultureInfo culture)
		{
			// The cast truncates toward zero, so for -2.5 whole is -2 and remaining is 0.5. The
			// sign travels only with the whole part, or with Minus when whole is 0.
			var whole = (int)value;
			var remaining = Math.Abs(value - whole);

			// If the remainder is below the display resolution, or within it of the next whole
			// number, the split form would show a zero or a full sub-unit. The value falls back to
			// a single unit instead.
			if (IsTooSmall(remaining, unit) || IsTooSmall(1 - remaining, unit))
			{
				return ConvertSimple(ref value, unit, culture);
			}
			else
			{
				var subUnitName = GetSplitSubUnit(unit);
				var subUnit = new Tuple<int, string>(unit.Item1, subUnitName);

				// The fractional part of the main unit is rescaled into sub-units, for example 0.5
				// ft becomes 6 inches. The ScaleFactor arguments are ordered (to, from).
				remaining *= UnitConverter.ScaleFactor(subUnit, unit);
				if (_unitsToSplit.ContainsKey(unit)) //check for 3 values: degree, arcmin, arcsec
				{
					// Recursion handles three-level chains such as degrees, then arcminutes, then
					// arcseconds. It stops at a sub-unit that has no split entry of its own, where
					// ConvertSplit falls back to ConvertSimple.
					var rem = ConvertSplit(remaining, subUnit, culture);
					return string.Format(culture, "{0}{1}{2}{3}{4}{5}", Minus(value), whole, _mainSeparator, unit.Item2, _mainSeparator, rem);
				}
				else
				{
					return ConvertSimple(ref value, unit, culture);
				} 
			}
		}

		private static string ConvertSimple(ref double value, Tuple<int, string> unit, CultureInfo culture, bool showUnit = true)
		{
			if (GetDenominator(unit) > 1)
				return ConvertWithDenominator(ref value, unit, culture, showUnit);
			else
				return ConvertDecimal(ref value, unit, culture, showUnit);
		}

		private static string ConvertDecimal(ref double value, Tuple<int, string> unit, CultureInfo culture, bool showUnit)
		{
			var abs = Math.Abs(value);
			if (abs > Max || IsTooSmall(abs, unit))
			{
				return showUnit ?
					string.Format(culture, "{0,0:0.00###E+0}{1}{2}", value, _mainSeparator, unit.Item2) :
					string.Format(culture, "{0,0:0.00###E+0}", value);
			}
			// The rounding is done first so that "F" formatting and the zero trimming below work
			// on the same value the user sees.
			var digits = (int)GetDigitsAfterDot(unit);
			var rounded = Math.Round(value, digits, MidpointRounding.AwayFromZero);
			var valString = string.Format(culture, "{0,0:F" + digits + "}", rounded);
			var ind = valString.IndexOf(culture.NumberFormat.NumberDecimalSeparator, StringComparison.Ordinal);
			if (ind > 0)
			{
				// This strips trailing zeros after the decimal separator. For example, 1.500 with
				// 3 digits becomes 1.5, and 2.000 becomes 2.
				digits = Math.Min(valString.Length - ind - 1, digits);
				for (int i = digits; i > 0; i--)
				{
					if (valString[ind + i] != '0')
						break;
					else
						digits = i - 1;
				}
			}
			else
			{
				// When there is no decimal separator, digits is 0 or 1. It is clamped so the final
				// "F" format cannot add decimals the rounded string did not have.
				digits = Math.Min(digits, 1);
			}
			value = Math.Round(value,digits, MidpointRounding.AwayFromZero);
			return showUnit ?
				string.Format(culture, "{0,0:F" + digits + "}{1}{2}", value, _mainSeparator, unit.Item2) :
				string.Format(culture, "{0,0:F" + digits + "}", value);
		}

		private static string ConvertWithDenominator(ref double value, Tuple<int, string> unit, CultureInfo culture, bool showUnit)
		{
			var whole = (int)value;
			var remaining = Math.Abs(value - whole);
			var denominator = GetDenominator(unit);

			//decimals rounding for the last digit with denominator
			var numerator = (uint)(remaining * denominator + 0.5);
			// A remainder close to 1 rounds up to a whole step. For example, 2.97 with denominator
			// 8 gives numerator 8, so whole becomes 3 and numerator becomes 0.
			if (numerator >= denominator)
			{
				whole += (value >= 0 ? 1 : -1) * (int)(numerator / denominator);
				numerator = numerator % denominator;
				// This writes the carried value back through the ref parameter. It only happens
				// when the whole part grew past the input, so the caller sees the rounded value.
				if (whole > value)
					value = Math.Sign(value) * (whole + (double)numerator / (double)denominator);
			}

			if (showUnit)
			{
				if (numerator > 0)
				{
					ReduceFraction(ref numerator, ref denominator);
					if (whole != 0)
						return string.Format(culture, "{0}{1,0:0}{2}{3}{4}{5}{6}{7}", Minus(value), whole, _mainSeparator, numerator, _fractionMark, denominator, _mainSeparator, unit.Item2);
					else
						return string.Format(culture, "{0}{1}{2}{3}{4}{5}", Minus(value), numerator, _fractionMark, denominator, _mainSeparator, unit.Item2);
				}
				else
					return string.Format(culture, "{0,0:0}{1}{2}", whole, _mainSeparator, unit.Item2);
			}
			else
			{
				if (numerator > 0)
				{
					ReduceFraction(ref numerator, ref denominator);
					if (whole != 0)
						return string.Format(culture, "{0}{1,0:0}{2}{3}{4}{5}", Minus(value), whole, _mainSeparator, numerator, _fractionMark, denominator);
					else
						return string.Format(culture, "{0}{1}{2}{3}", Minus(value), numerator, _fractionMark, denominator);
				}
				else
					return string.Format(culture, "{0,0:0}", whole);
			}
		}

		//deconvert all parts of complex (splitted) value
		static void ConvertBackSplitted(ref double current, string[] values, double sign, CultureInfo culture, IList<string> usedUnits, ref int type, int splitIndex = 2)
		{
			// Only the tokens from splitIndex onward are handled, and splitted[0] is the next
			// number. values[1] stays the main unit, so every part is scaled to it.
			var splitted = new string[values.Length - splitIndex];
			Array.Copy(values, splitIndex, splitted, 0, values.Length - splitIndex);

			if (splitted.Length > 1 && !string.IsNullOrWhiteSpace(splitted[1]))
			{
				double valueSplit=0, scale=1;
				if (!ProcessFraction(out valueSplit, splitted[0], culture))
				{
					if (double.TryParse(splitted[0], NumberStyles.Any, culture, out valueSplit))
					{
						if (splitted.Length > 2 && !string.IsNullOrWhiteSpace(splitted[2]))
						{
							if (usedUnits.Contains(splitted[1]))
							{
								UnitConverter.CheckType(splitted[1], ref type);
								scale = UnitConverter.ScaleFactorSet(ref type, splitted[1], values[1]);
								ConvertBackSplitted(ref valueSplit, splitted, 1, culture, usedUnits, ref type, 2);
							}
							else
							{
								scale = UnitConverter.ScaleFactorSet(ref type, splitted[2], values[1]);
								double fraction;
								if (ProcessFraction(out fraction, splitted[1], culture))
								{
									valueSplit += fraction;
								}
							

								if (splitted.Length > 3 && !string.IsNullOrWhiteSpace(splitted[3]) && _unitsToSplit.ContainsKey(new Tuple<int, string>(type, splitted[2])))
								{
									UnitConverter.CheckType(splitted[2], ref type);
									ConvertBackSplitted(ref valueSplit, splitted, 1, culture, usedUnits, ref type, 3);
								}
							}

							// Sub-unit amounts are divided by the scale to express them in the
							// main unit, then added with the leading sign. Deeper parts were summed
							// into valueSplit unsigned, so the sign is applied once.
							current += valueSplit / scale * sign;
						}
						else
						{
							scale = UnitConverter.ScaleFactorSet(ref type, splitted[1], values[1]);
							current += valueSplit / scale * sign;
						}
					}
				}
				else
				{
					scale = UnitConverter.ScaleFactorSet(ref type, splitted[1], values[1]);
					current += valueSplit / scale * sign;
				}
			}
		}
		
		private static bool ProcessFraction(out double result, string value, CultureInfo culture)
		{
			if (value.Contains(_fractionMark))
			{
				var respl = value.Split(new string[]{_fractionMark}, StringSplitOptions.None);
				double numer, denom;
				if (double.TryParse(respl.First(), NumberStyles.Any, culture, out numer)
					&& double.TryParse(respl.Last(), NumberStyles.Any, culture, out denom))
				{
					// Only the first and last parts around "/" are used. A zero denominator gives
					// Infinity or NaN instead of failing.
					result = numer / denom;
					return true;
				}
				else
				{
					result = 0;
					return false;
				}
			}
			else
			{
				result = 0;
				return false;
			}
		}

		public static string Minus(double value)
		{
			// The minus sign is added only for values between -1 and 0. In that range the whole
			// part is 0 and prints without a sign, so -0.5 would otherwise show as "1/2". Below
			// -1, the negative whole part already carries the sign.
			return value < 0 && value > -1 ? _minusMark : string.Empty;
		}

		public static void ReduceFraction(ref uint numerator, ref uint denominator)
		{
			// A quick path for fractions like 2/8 where the numerator divides the denominator. It
			// gives 1/4 without running the loop. The numerator must not be zero here, and the
			// callers only reach this when the numerator is greater than 0.
			if (denominator % numerator == 0)
			{
				denominator /= numerator;
				numerator = 1;
			}
			// Trial division runs downward from about half the numerator. After each hit the
			// search restarts from the new half, so 6/8 becomes 3/4.
			for (var divisor = (numerator / 2) + 1; divisor > 1; divisor--)
			{
				if ((numerator % divisor) + (denominator % divisor) == 0)
				{
					numerator /= divisor;
					denominator /= divisor;
					divisor = numerator / 2;
				}
			}
		}

		/// <summary>
		/// Collects units used in input and, if found, distinguishes them with space (_mainSeparator).
		/// Corrects number strings in input.
		/// </summary>
		/// <param name="input"></param>
		/// <param name="usedUnits"></param>
		/// <param name="culture"></param>
		public static void CorrectInput(ref string input, ref List<string> usedUnits, CultureInfo culture)
		{
			string inp = input;
			// Units are found by plain substring match, so short names inside longer ones (such as
			// "m" in "mm") are also listed. SeparateUnits orders them by length.
			usedUnits = UnitConverter.AllUnits.
				Where(item => inp.Contains(item)).ToList();
			var used = SeparateUnits(ref input, usedUnits);
			
			if (used)
			{
				var splitted = input.Split(
						new string[] { _mainSeparator },
						StringSplitOptions.RemoveEmptyEntries);
				input = string.Empty;
				var i = 0;
				for (; i < splitted.Length - 1; i++)
				{
					CorrectNumberString(ref splitted[i], culture);
					double num;
					if (IsNumerical(out num, splitted[i], culture))
					{
						input += splitted[i] + _mainSeparator;
					}
					else if (!string.IsNullOrWhiteSpace(splitted[i]))
					{
						input += splitted[i];
						if (IsNumerical(out num, splitted[i + 1], culture))
						{
							// After a unit, a following 2 or 3 is treated as a standalone number
							// only if another unit or a fraction comes after it. Otherwise it
							// stays attached as an exponent, as in "m" followed by "2".
							if ((num != 2 && num != 3) ||
							(i + 2 < splitted.Length
							&& (usedUnits.Contains(splitted[i + 2])
							|| ProcessFraction(out num, splitted[i + 2], culture))))
							{
								input += _mainSeparator + splitted[++i] + _mainSeparator;
							}
						}
					}
				}
				// The last token, unless the loop took it as a number after a unit, is appended unchanged.
				if (i == splitted.Length - 1)
					input += splitted[i];
			}
			else if (usedUnits.Count == 0)
			{
				var splitted = input.Split(
						new string[] { _mainSeparator },
						StringSplitOptions.RemoveEmptyEntries);

				if (splitted.Length > 1)
				{
					input = string.Empty;
					for (int i = 0; i < splitted.Length; i++)
					{
						CorrectNumberString(ref splitted[i], culture);
						input += splitted[i] + _mainSeparator;
					}
					// This drops the separator added after the last token.
					input = input.Remove(input.Length - _mainSeparator.Length, _mainSeparator.Length);
				}
				else
				{
					CorrectNumberString(ref input, culture);
				}
			}
		}

		/// <summary>
		/// Fill space separator between each unit and following sub-unit
		/// </summary>
		/// <param name="input"></param>
		/// <param name="usedUnits"></param>
		protected static bool SeparateUnits(ref string input, List<string> usedUnits)
		{
			var usedLen = usedUnits.Count;
			if (usedLen > 1)
			{
				usedLen += 1;
				// Longer names are replaced first, but every later match is also replaced,
				// including matches inside text that was already spaced out.
				usedUnits = usedUnits.OrderByDescending(item => item.Length).ToList();
			}
			var used = false;
			// Units are separated only when there are fewer spaces than expected, which means the
			// input was typed without spaces between number and unit.
			if (input.Split(new string[] {_mainSeparator},
				StringSplitOptions.RemoveEmptyEntries).Length-1 < usedLen)
			{
				foreach (var item in usedUnits)
				{
					if (input.Contains(item))
					{
						input = input.Replace(item, _mainSeparator + item + _mainSeparator);
						used = true; 
					}
				}
			}
			return used;
		}

		protected static void RemoveSeparators(ref string input)
		{
			input = input.Trim();

			var dbl = _mainSeparator + _mainSeparator;

			while (input.Contains(dbl))
				input = input.Replace(dbl, _mainSeparator);
		}

		/// <summary>
		/// If digit group contains one symbol, it is decimal separator
		/// and should be replaced by standard separator of specified culture
		/// </summary>
		/// <param name="strVal"></param>
		protected static void CorrectNumberString(ref string strVal, CultureInfo culture)
		{
			// Every listed separator is replaced: "." and "," become the culture's decimal
			// separator, and the others are removed. So "1,5" and "1.5" parse the same, but
			// thousands grouping with "," is read as a decimal point.
			foreach (var item in _allSeparators)
			{
				if (strVal.Contains(item))
				{
					if (_decimalSeparators.Contains(item))
						strVal = strVal.Replace(item, culture.NumberFormat.NumberDecimalSeparator);
					else
						strVal = strVal.Replace(item, string.Empty);
				}
			}
			// A typed minus mark is mapped to the culture's negative sign so that double.TryParse
			// accepts it.
			if (_minusMark != culture.NumberFormat.NegativeSign)
				strVal = strVal.Replace(_minusMark, culture.NumberFormat.NegativeSign);
		}

		/// <summary>
		/// Returns true if parsed result is a number, or false if text is not numeric
		/// </summary>
		public static System.Boolean IsNumerical(out double result, string text,CultureInfo culture)
		{
			CorrectNumberString(ref text, culture);
			if (double.TryParse(text, out result))
				return true;
			else
				return ProcessFraction(out result, text, culture);
		}

		public static bool IsTooSmall(double absoluteValue, Tuple<int, string> unit)
		{
			// A value counts as too small only when it is under both the decimal resolution
			// (10^-digits) and the fraction step (1/denominator). For example, a unit with 2
			// digits and denominator 8 treats 0.005 as too small but not 0.05.
			var num = absoluteValue < Math.Pow(10, -GetDigitsAfterDot(unit));
			var den = absoluteValue < (double)1 / GetDenominator(unit);
			return num && den;
		}

		#region Private setters

		public static void AddDefaultSeparators()
		{
			_allSeparators.Add(".");
			_allSeparators.Add(",");
			_allSeparators.Add(";");
			_allSeparators.Add(":");
			_allSeparators.Add("_");
			_decimalSeparators.Add(".");
			_decimalSeparators.Add(",");
			_groupSeparators.Add("_");
		}

		public static void AddDefaultSplits()
		{
			// Degrees split into minutes and minutes into seconds. Together these form the
			// degree-minute-second chain that ConvertSplit follows.
			AddUnitToSplit(UnitType.Angle, "°", "'");
			AddUnitToSplit(UnitType.Angle, "'", "\"");
			AddUnitToSplit(UnitType.Length, "'", "\"");
			AddUnitToSplit(UnitType.Area, "'2", "\"2");
		}

		public static void AddDefaultPrecisions()
		{
			AddUnitDecimalPrecision(UnitType.Angle, "rad", 6);
			AddUnitDecimalPrecision(UnitType.Angle, "grad", 6);
			AddUnitDecimalPrecision(UnitType.Angle, "deg", 5);
			AddUnitDecimalPrecision(UnitType.Angle, "°", 5);
			AddUnitDecimalPrecision(UnitType.Angle, "'", 3);
			AddUnitDecimalPrecision(UnitType.Angle, "\"", 2);

			AddUnitDecimalPrecision(UnitType.Length, "km", 6);
			AddUnitDecimalPrecision(UnitType.Length, "m", 3);
			AddUnitDecimalPrecision(UnitType.Length, "dm", 2);
			AddUnitDecimalPrecision(UnitType.Length, "cm", 1);
			AddUnitDecimalPrecision(UnitType.Length, "mm", 0);
			AddUnitDecimalPrecision(UnitType.Length, "mi", 7);
			AddUnitDecimalPrecision(UnitType.Length, "yd", 3);
			AddUnitDecimalPrecision(UnitType.Length, "ft", 3);
			AddUnitDecimalPrecision(UnitType.Length, "in", 2);

			AddUnitDecimalPrecision(UnitType.Area, "m2", 3);
			AddUnitDecimalPrecision(UnitType.Area, "dm2", 2);
			AddUnitDecimalPrecision(UnitType.Area, "cm2", 1);
			AddUnitDecimalPrecision(UnitType.Area, "mm2", 0);

			AddUnitDecimalPrecision(UnitType.Area, "yd2", 3);
			AddUnitDecimalPrecision(UnitType.Area, "ft2", 3);
			AddUnitDecimalPrecision(UnitType.Area, "in2", 2);

			AddUnitDecimalPrecision(UnitType.Force, "lbf", 3);
			AddUnitDecimalPrecision(UnitType.Force, "lb", 3);
			AddUnitDecimalPrecision(UnitType.Force, "ip", 3);
			AddUnitDecimalPrecision(UnitType.Force, "kip", 6);
			AddUnitDecimalPrecision(UnitType.Force, "N", 2);
			AddUnitDecimalPrecision(UnitType.Force, "kN", 5);

			AddUnitDecimalPrecision(UnitType.ForceDensity, "pcf", 6);
			AddUnitDecimalPrecision(UnitType.ForceDensity, "pci", 6);
			AddUnitDecimalPrecision(UnitType.ForceDensity, "kcf", 3);
			AddUnitDecimalPrecision(UnitType.ForceDensity, "kci", 3);
			AddUnitDecimalPrecision(UnitType.ForceDensity, "lbf/ft3", 3);
			AddUnitDecimalPrecision(UnitType.ForceDensity, "lb/in3", 3);
			AddUnitDecimalPrecision(UnitType.ForceDensity, "ip/ft3", 3);
			AddUnitDecimalPrecision(UnitType.ForceDensity, "ip/in3", 3);
			AddUnitDecimalPrecision(UnitType.ForceDensity, "kip/in3", 6);
			AddUnitDecimalPrecision(UnitType.ForceDensity, "kip/ft3", 6);
			AddUnitDecimalPrecision(UnitType.ForceDensity, "N/m3", 2);
			AddUnitDecimalPrecision(UnitType.ForceDensity, "kN/m3", 5);

			AddUnitDecimalPrecision(UnitType.Pressure, "psf", 3);
			AddUnitDecimalPrecision(UnitType.Pressure, "psi", 3);
			AddUnitDecimalPrecision(UnitType.Pressure, "ksf", 6);
			AddUnitDecimalPrecision(UnitType.Pressure, "ksi", 6);
			AddUnitDecimalPrecision(UnitType.Pressure, "lbf/ft2", 3);
			AddUnitDecimalPrecision(UnitType.Pressure, "lbf/in2", 3);
			AddUnitDecimalPrecision(UnitType.Pressure, "lb/ft2", 3);
			AddUnitDecimalPrecision(UnitType.Pressure, "lb/in2", 3);
			AddUnitDecimalPrecision(UnitType.Pressure, "Pa", 2);
			AddUnitDecimalPrecision(UnitType.Pressure, "kPa", 2);
			AddUnitDecimalPrecision(UnitType.Pressure, "MPa", 5);
			AddUnitDecimalPrecision(UnitType.Pressure, "GPa", 5);
			
			AddUnitDecimalPrecision(UnitType.Torque, "lb-ft", 3);
			AddUnitDecimalPrecision(UnitType.Torque, "lb-in", 3);
			AddUnitDecimalPrecision(UnitType.Torque, "lbf-ft", 3);
			AddUnitDecimalPrecision(UnitType.Torque, "lbf-in", 3);
			AddUnitDecimalPrecision(UnitType.Torque, "ip-ft", 3);
			AddUnitDecimalPrecision(UnitType.Torque, "ip-in", 3);
			AddUnitDecimalPrecision(UnitType.Torque, "kip-ft", 6);
			AddUnitDecimalPrecision(UnitType.Torque, "kip-in", 6);
			AddUnitDecimalPrecision(UnitType.Torque, "N-m", 2);
			AddUnitDecimalPrecision(UnitType.Torque, "kN-m", 5);

			// Empty and null unit names get their own entries. ConvertStatic uses an Unknown unit
			// with an empty name when no unit is bound, and "as string" can give a null name.
			AddUnitDecimalPrecision(UnitType.NoUnit, string.Empty, 0);
			AddUnitDecimalPrecision(UnitType.Unknown, string.Empty, 15);
			AddUnitDecimalPrecision(UnitType.Unknown, null, 15);
		}

		public static void AddDefaultDenominators()
		{
			// Feet, inches and angle units display fractions in eighths by default. GetDenominator
			// returns 1 for all other units, which selects decimal output.
			AddDenominator(UnitType.Length, "'", 8);
			AddDenominator(UnitType.Length, "\"", 8);
			AddDenominator(UnitType.Area, "'2", 8);
			AddDenominator(UnitType.Area, "\"2", 8);
			AddDenominator(UnitType.Angle, "°", 8);
			AddDenominator(UnitType.Angle, "'", 8);
			AddDenominator(UnitType.Angle, "\"", 8);
		}

		#endregion

		#region Additional methods

		public static void AddUnitToSplit(int type, string unit, string subUnit)
		{
			AddUnitToSplit(new Tuple<int, string>(type, unit), subUnit);
		}
		public static void AddUnitDecimalPrecision(int type, string unit, uint precision)
		{
			AddUnitDecimalPrecision(new Tuple<int, string>(type, unit), precision);
		}
		public static void AddDenominator(int type, string unit, uint denominator)
		{
			AddDenominator(new Tuple<int, string>(type, unit), denominator);
		}
		public static void AddUnitToSplit(UnitType type, string unit, string subUnit)
		{
			AddUnitToSplit((int)type, unit, subUnit);
		}
		public static void AddUnitDecimalPrecision(UnitType type, string unit, uint precision)
		{
			AddUnitDecimalPrecision((int)type, unit, precision);
		}
		public static void AddDenominator(UnitType type, string unit, uint denominator)
		{
			AddDenominator((int)type, unit, denominator);
		}

		public static void SetUnitToSplit(int type, string unit, string subUnit)
		{
			SetUnitToSplit(new Tuple<int, string>(type, unit), subUnit);
		}
		public static void SetUnitDecimalPrecision(int type, string unit, uint precision)
		{
			SetUnitDecimalPrecision(new Tuple<int, string>(type, unit), precision);
		}
		public static void SetDenominator(int type, string unit, uint denominator)
		{
			SetDenominator(new Tuple<int, string>(type, unit), denominator);
		}
		public static void SetUnitToSplit(UnitType type, string unit, string subUnit)
		{
			SetUnitToSplit((int)type, unit, subUnit);
		}
		public static void SetUnitDecimalPrecision(UnitType type, string unit, uint precision)
		{
			SetUnitDecimalPrecision((int)type, unit, precision);
		}
		public static void SetDenominator(UnitType type, string unit, uint denominator)
		{
			SetDenominator((int)type, unit, denominator);
		}

		public static bool Contains(int type, string unit)
		{
			return Contains(new Tuple<int, string>(type, unit));
		}
		public static bool Contains(Tuple<int, string> typeUnit)
		{
			// True when the unit has any split, fraction or precision setting.
			return UnitsToSplit.Contains(typeUnit) || FractionUnits.Contains(typeUnit) || PrecisionUnits.Contains(typeUnit);
		}
		#endregion
		#endregion
	}
}
