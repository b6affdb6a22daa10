/*
 * Checks the value types that hold unit values, ranges, tuples, variant lists and collections,
 * mostly by writing them to XML with XmlSerializer and reading them back. Unit values keep their
 * number in the base unit, and DisplayValue converts it to and from the chosen unit. Tuples
 * compare item by item, even across different arities. Variant and collection types store their
 * collection type so that reading restores it, falling back to a list when the type can't be
 * found.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Serialization;
using AutoDataGrid.Models.Tuple;
using AutoDataGrid.Models.Tuple.SpecializedOverrides;
using CommonConverters;
using Xunit;

namespace PartsDatabase.Tests
{
    public class ValueTupleTests
    {
        /// <summary>
        /// Writes the value to a memory stream and reads it back; rewinding to position 0 is
        /// needed, or Deserialize would start at the end of the stream.
        /// </summary>
        private static T RoundTrip<T>(T value)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                serializer.Serialize(stream, value);
                stream.Position = 0;
                return (T)serializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// Reads hand-written XML, for inputs that a round trip can't produce, such as an unknown
        /// collection type.
        /// </summary>
        private static T FromXml<T>(string xml) => (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));

        [Fact]
        public void UnitValueIsHeldInTheBaseUnitAndShownInItsOwn()
        {
            // 2000 in the base unit, metres, is shown as 2 km.
            var weight = new BaseValueTypeUnit(2000, (int)UnitType.Length, "km");
            Assert.Equal(2, weight.DisplayValue, 12);
            // Setting 3 km stores 3000 m as the base value.
            weight.DisplayValue = 3;
            Assert.Equal(3000, weight.BaseValue, 9);

            // The base value stays when the unit changes; only the shown value follows.
            weight.Unit = "mm";
            // The base value stays 3000 m, and 3000 m is 3,000,000 mm.
            Assert.Equal(3e6, weight.DisplayValue, 6);

            // The base value is in °C, so 100 °C is shown as 212 °F.
            var temperature = new BaseValueTypeUnit(100, (int)UnitType.Temperature, "°F");
            Assert.Equal(212, temperature.DisplayValue, 9);
            // The round trip must keep both the base value and the chosen unit.
            var copy = RoundTrip(temperature);
            Assert.Equal(100, copy.BaseValue, 9);
            Assert.Equal("°F", copy.Unit);
        }

        [Fact]
        public void RangeAndNullableValuesConvertTheirBounds()
        {
            // The arguments are the base value, minimum and maximum, then the quantity and unit;
            // 1500 m shows as 1.5 km and the 1000 m minimum as 1 km.
            var range = new BaseValueRangeTypeUnit(1500, 1000, 2000, (int)UnitType.Length, "km");
            Assert.Equal(1.5, range.DisplayValue, 12);
            Assert.Equal(1, range.MinValue, 12);
            // MaxValue is set in km, so Item3, the stored maximum, becomes 3000 m.
            range.MaxValue = 3;
            Assert.Equal(3000, range.Item3, 9);
            var copy = RoundTrip(range);
            Assert.Equal(new[] { 1500d, 1000d, 3000d }, new[] { copy.Item1, copy.Item2, copy.Item3 });

            // A new range is open on both sides.
            Assert.Equal(double.NegativeInfinity, new BaseValueRangeTypeUnit().MinValue);

            // A null base value is shown as the converted 0: 0 °C is 32 °F.
            var nullable = new BaseValueTypeUnitNull(null, (int)UnitType.Temperature, "°F");
            Assert.Equal(32, nullable.DisplayValue.Value, 9);
            // Setting 212 °F stores 100 °C.
            nullable.DisplayValue = 212;
            Assert.Equal(100, nullable.BaseValue.Value, 9);
        }

        [Fact]
        public void TuplesCompareItemByItemAcrossArities()
        {
            var pair = new SerializableTuple<int, string>(1, "a");
            var triple = new SerializableTuple<int, string, string>(1, "a", null);
            var seven = new SerializableTuple<int, int, int, int, int, int, string>(1, 2, 3, 4, 5, 6, "g");

            Assert.True(pair.Equals(new SerializableTuple<int, string>(1, "a")));
            Assert.False(pair.Equals(new SerializableTuple<int, string>(1, "b")));
            // Comparing with null gives false rather than throwing.
            Assert.False(pair.Equals(null));
            // The narrower tuple compares only the items it knows.
            Assert.True(pair.Compare(triple));
            // triple also checks its third item, which pair lacks, so this direction fails.
            Assert.False(triple.Compare(pair));
            // Equality asks both sides, and equal tuples hash alike.
            Assert.False(pair.Equals(triple));
            // Equal tuples must give the same hash code, so the set keeps only one of them.
            Assert.Single(new HashSet<object> { pair, new SerializableTuple<int, string>(1, "a") });
            Assert.True(triple.Equals(new SerializableTuple<int, string, string>(1, "a", null)));
            Assert.False(triple.Equals(new SerializableTuple<int, string, string>(1, "a", "c")));

            // Copies are shallow and equal to their source, including the copy of a System.Tuple.
            Assert.True(seven.Equals(new SerializableTuple<int, int, int, int, int, int, string>(seven)));
            // A System.Tuple converts to a SerializableTuple without a cast, and the result equals
            // the tuple built directly.
            SerializableTuple<int, int, int, int, int, int, string> converted = System.Tuple.Create(1, 2, 3, 4, 5, 6, "g");
            Assert.True(seven.Equals(converted));
            // Changing the converted tuple leaves seven unchanged, so the two no longer match.
            converted.Item7 = "h";
            Assert.False(seven.Equals(converted));
        }

        [Fact]
        public void VariantsComeBackFromXmlWithTheirCollectionType()
        {
            // The first argument is the selected value and the second the collection of choices.
            var variants = new ValueVariantsString("b", new ObservableCollection<string> { "a", "b" });
            var copy = RoundTrip(variants);
            Assert.Equal("b", copy.SelectedValue);
            // The collection comes back as an ObservableCollection, not just as a list of the same
            // items.
            Assert.IsType<ObservableCollection<string>>(copy.Item2);
            Assert.Equal(new[] { "a", "b" }, copy.Item2);

            // An array of choices comes back as an int array.
            var array = RoundTrip(new ValueVariants<int>(2, new[] { 1, 2, 3 }));
            Assert.Equal(new[] { 1, 2, 3 }, Assert.IsType<int[]>(array.Item2));

            // The selected value may itself be a unit value, written as an element.
            var units = RoundTrip(new UnitValueVariants(new UnitValue("mm", 4), new List<string> { "mm", "m" }));
            Assert.Equal(new UnitValue("mm", 4), units.SelectedValue);
            Assert.IsType<List<string>>(units.Item2);

            // A collection type that can't be resolved comes back as a list.
            var unknown = FromXml<ValueVariantsString>("<ValueVariantsString><TypeOfCollection>No.Such.List</TypeOfCollection><VariantItem>a</VariantItem></ValueVariantsString>");
            Assert.Equal(new[] { "a" }, Assert.IsType<List<string>>(unknown.Item2));

            // Switchable variants hold any value.
            var switchable = RoundTrip(new ValueSwitchableVariantsObject(2, new object[] { 1, 2 }));
            // The selected value is read back separately from the two variants, keeping their
            // order.
            Assert.Equal(new object[] { 2, 1, 2 }, new[] { switchable.SelectedValue, switchable.Variants[0], switchable.Variants[1] });
        }

        [Fact]
        public void TypesKnownToOneSerializerHaveTheirOwnXmlNames()
        {
            // One serializer gets all these types together; XmlSerializer throws
            // InvalidOperationException when two of them map to the same XML name, so building it
            // proves each name is distinct.
            var types = new[]
            {
                typeof(ValueRangeDouble), typeof(ValueRangeDoubleNull), typeof(TypeValueVariants), typeof(TypeUnitValueVariants),
                typeof(UnitValueVariantsRange), typeof(TypeUnitValueVariantsRange), typeof(BaseValueUnitVariantsRange), typeof(BaseValueTypeUnitVariantsRange),
                typeof(BaseValueTypeVariants), typeof(BaseValueTypeUnitVariants), typeof(ValueVariantsString), typeof(ValueSwitchableVariantsString),
                typeof(ValueVariantsObject), typeof(ValueSwitchableVariantsObject), typeof(PartModel), typeof(SlotModel), typeof(UsedPartModel), typeof(UsedSlotModel),
            };
            // NotNull only gives the constructor call an assertion; the real check is that it does
            // not throw.
            Assert.NotNull(new XmlSerializer(typeof(object), types));
        }

        [Fact]
        public void CollectionTypeComesBackFromXmlAsTheSameCollection()
        {
            // The collection holds the items, and the second argument gives their item type.
            var collection = new CollectionType(new ObservableCollection<object> { "x", "y" }, typeof(string));
            var copy = RoundTrip(collection);
            Assert.Equal(typeof(string), copy.Type);
            // Reading rebuilds the same ObservableCollection type along with its items.
            var items = Assert.IsType<ObservableCollection<object>>(copy.Item1);
            Assert.Equal(new object[] { "x", "y" }, items);

            // This XML has an item with an xsi:type but no collection type, so reading falls back
            // to a List of object.
            var unknown = FromXml<CollectionType>("<CollectionType><CollectionItem xsi:type=\"xsd:string\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">x</CollectionItem></CollectionType>");
            Assert.Equal(new object[] { "x" }, Assert.IsType<List<object>>(unknown.Item1));
        }
    }
}
