/*
 * Checks the static UnitConverter: converting between units of one quantity, finding the quantity
 * of a unit name, adding and removing units, and hiding units from the lists. Quantities are
 * passed as int codes cast from UnitType. The converter's state is shared, so each test that
 * changes it undoes the change in a finally block. The assembly turns off parallel test runs, so
 * these changes are not seen by other tests while they run.
 */
using CommonConverters;
using Xunit;

namespace PartsDatabase.Tests
{
    public class UnitConverterTests
    {
        /// <summary>
        /// The API takes quantities as int codes, so the enum values are cast once here.
        /// </summary>
        private const int Length = (int)UnitType.Length;
        private const int Temperature = (int)UnitType.Temperature;

        [Fact]
        public void ConvertsWithinOneQuantity()
        {
            // The last argument is the number of decimal places compared, which absorbs
            // floating-point rounding.
            Assert.Equal(2000, UnitConverter.ConvertUnit(2, Length, "km", "m"), 9);
            Assert.Equal(2.5, UnitConverter.ConvertUnit(2500, Length, "mm", "m"), 9);
            Assert.Equal(12, UnitConverter.ConvertUnit(1, Length, "ft", "in"), 9);
            // Area factors are squared, so 1 km2 is 1,000,000 m2, compared to 6 places.
            Assert.Equal(1e6, UnitConverter.ConvertUnit(1, (int)UnitType.Area, "km2", "m2"), 6);

            // Convert goes from the base unit to the unit and finds the quantity when it is unknown.
            int type = (int)UnitType.Unknown;
            // With metres as the base, 5 m is 0.005 km; type goes in as Unknown and comes back set
            // to Length.
            Assert.Equal(0.005, UnitConverter.Convert(5, "km", ref type), 12);
            Assert.Equal(Length, type);
            // ConvertBack takes 0.005 km back to 5 m, using the type that Convert just filled in.
            Assert.Equal(5, UnitConverter.ConvertBack(0.005, "km", ref type), 12);
        }

        /// <summary>
        /// Each row is checked in both directions; the -40 row is the point where the °F and °C
        /// scales meet.
        /// </summary>
        [Theory]
        [InlineData("°C", 100, "°F", 212)]
        [InlineData("°C", 100, "K", 373.15)]
        [InlineData("°F", 212, "K", 373.15)]
        [InlineData("°F", -40, "°C", -40)]
        [InlineData("K", 0, "°F", -459.67)]
        [InlineData("K", 273.15, "°C", 0)]
        public void ConvertsTemperaturesBothWays(string unit, double value, string otherUnit, double otherValue)
        {
            Assert.Equal(otherValue, UnitConverter.ConvertUnit(value, Temperature, unit, otherUnit), 9);
            Assert.Equal(value, UnitConverter.ConvertUnit(otherValue, Temperature, otherUnit, unit), 9);

            // Convert and ConvertBack take the value from and to the base unit, °C.
            double celsius = UnitConverter.ConvertUnit(value, Temperature, unit, "°C");
            int type = Temperature;
            Assert.Equal(value, UnitConverter.Convert(celsius, unit, ref type), 9);
            Assert.Equal(celsius, UnitConverter.ConvertBack(value, unit, ref type), 9);
            // Resetting to Unknown checks that Convert finds Temperature from the other unit's
            // name alone.
            type = (int)UnitType.Unknown;
            Assert.Equal(otherValue, UnitConverter.Convert(celsius, otherUnit, ref type), 9);
            Assert.Equal(Temperature, type);
        }

        [Fact]
        public void FindsTheQuantityOfAUnit()
        {
            Assert.Equal((int)UnitType.Area, UnitConverter.ValueType("m2"));
            // Compound names such as "kN/m3" and "N-m" are matched as single unit names.
            Assert.Equal((int)UnitType.ForceDensity, UnitConverter.ValueType("kN/m3"));
            Assert.Equal((int)UnitType.Torque, UnitConverter.ValueType("N-m"));
            // A name that is only spaces counts as blank and gives Unknown.
            Assert.Equal((int)UnitType.Unknown, UnitConverter.ValueType("  "));
            Assert.Equal((int)UnitType.Unknown, UnitConverter.ValueType("parsec"));
            // A pair is looked up in a quantity that holds both; one blank name falls back to the other.
            Assert.Equal(Length, UnitConverter.ValueType("km", "mi"));
            // km is a length and kg a mass, so no quantity holds both.
            Assert.Equal((int)UnitType.Unknown, UnitConverter.ValueType("km", "kg"));
            Assert.Equal(Temperature, UnitConverter.ValueType(null, "K"));
        }

        [Fact]
        public void AddsAndRemovesUnits()
        {
            // The factor is in base units per unit, so 14,484.096 m / 4,828.032 = 3 leagues.
            UnitConverter.AddUnit(Length, "league", 4828.032);
            try
            {
                Assert.Equal(Length, UnitConverter.ValueType("league"));
                Assert.Equal(3, UnitConverter.ConvertUnit(14484.096, Length, "m", "league"), 9);
                Assert.Contains("league", UnitConverter.AllUnits);

                // An existing unit keeps its factor.
                UnitConverter.AddUnit(Length, "league", 1);
                // The second AddUnit with factor 1 was ignored, so the first factor stands.
                Assert.Equal(4828.032, UnitConverter.UnitScaleFactor(Length, "league"));

                // A new quantity takes its first unit as base, and a zero offset is kept.
                UnitConverter.AddUnit(900, "pt", 1, 0, true, "Points");
                // With offset -10 the test expects 5 pt to read as 15 in "pt+10".
                UnitConverter.AddUnit(900, "pt+10", 1, -10);
                Assert.Equal("pt", UnitConverter.BaseUnits[900]);
                Assert.Equal(15, UnitConverter.ConvertUnit(5, 900, "pt", "pt+10"), 9);
                Assert.Equal("Points", UnitConverter.TypeNames[900]);
            }
            finally
            {
                // RemoveUnit drops one name and RemoveUnits drops the whole quantity; the checks
                // after the block confirm that neither is listed.
                UnitConverter.RemoveUnit(Length, "league");
                UnitConverter.RemoveUnits(900);
            }
            Assert.Equal((int)UnitType.Unknown, UnitConverter.ValueType("league"));
            Assert.DoesNotContain("league", UnitConverter.AllUnits);
            Assert.DoesNotContain("pt", UnitConverter.AllUnits);
        }

        [Fact]
        public void AvailabilityFiltersTheUnitLists()
        {
            // Marking km unavailable hides it from AllUnits and from AvailableUnits for Length,
            // while m stays listed.
            UnitConverter.SetAvailable(Length, "km", false);
            try
            {
                Assert.DoesNotContain("km", UnitConverter.AllUnits);
                Assert.DoesNotContain("km", UnitConverter.AvailableUnits(Length));
                Assert.Contains("m", UnitConverter.AllUnits);
                Assert.False(UnitConverter.UnitAvailable(Length, "km"));

                // With the check off every unit is listed.
                UnitConverter.CheckAvailable = false;
                Assert.Contains("km", UnitConverter.AllUnits);
                Assert.True(UnitConverter.UnitAvailable(Length, "km"));
            }
            finally
            {
                // Both the switch and the flag are restored, so km is listed again.
                UnitConverter.CheckAvailable = true;
                UnitConverter.SetAvailable(Length, "km", true);
            }
            Assert.Contains("km", UnitConverter.AllUnits);

            // The longest names come first, so "km2" is matched before "km" and "m".
            var descending = UnitConverter.AllUnitsDescending;
            // Sorting by length lets a prefix match find "km2" before "km" or "m" could claim its
            // start.
            Assert.True(descending.IndexOf("km2") < descending.IndexOf("km"));
        }
    }
}
