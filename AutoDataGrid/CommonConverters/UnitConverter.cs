using AutoDataGrid.Converters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonConverters
{
    /// <summary>
    /// Конвертер величин
    /// </summary>
    public static class UnitConverter
    {
        #region Custom
        /// <summary>
        /// Math.PI under the converter's own name; it is used only for the radian factor.
        /// </summary>
        public const double PI = Math.PI;
        /// <summary>Неопределено</summary>
        public const int Unknown = (int)UnitType.Unknown;
        /// <summary>
        /// NoUnit is a type number kept next to Unknown; none of the tables here is filled for it.
        /// </summary>
        public const int NoUnit = (int)UnitType.NoUnit;
        #region Base
        // Длина
        private const int length = (int)UnitType.Length;
        // Угол
        private const int angle = (int)UnitType.Angle;
        // Масса
        private const int mass = (int)UnitType.Mass;
        // Заряд
        private const int electricCharge = (int)UnitType.ElectricCharge;
        // Время
        private const int time = (int)UnitType.Time;
        // Температура
        private const int temperature = (int)UnitType.Temperature;
        // Валюты
        private const int currency = (int)UnitType.Currency;
        #endregion
        #region Derivative
        // Площадь
        private const int area = (int)UnitType.Area;
        // Объем
        private const int volume = (int)UnitType.Volume;
        // Трансляционная скорость
        private const int translationalVelocity = (int)UnitType.TranslationalVelocity;
        // Трансляционное ускорение
        private const int translationalAcceleration = (int)UnitType.TranslationalAcceleration;
        // Угловая скорость
        private const int angularVelocity = (int)UnitType.AngularVelocity;
        // Угловое ускорение
        private const int angularAcceleration = (int)UnitType.AngularAcceleration;
        // Трансляционный импульс
        private const int translationalMomentum = (int)UnitType.TranslationalMomentum;
        // Угловой импульс
        private const int angularMomentum = (int)UnitType.AngularMomentum;
        // Плотность
        private const int massDensity = (int)UnitType.MassDensity;
        // Электрическая плотность
        private const int electricChargeDensity = (int)UnitType.ElectricChargeDensity;
        // Сила
        private const int force = (int)UnitType.Force;
        // Давление
        private const int pressure = (int)UnitType.Pressure;
        // Плотность силы
        private const int forceDensity = (int)UnitType.ForceDensity;
        // Момент инерции
        private const int momentOfInertia = (int)UnitType.MomentOfInertia;
        // Крутящий момент
        private const int torque = (int)UnitType.Torque;
        // Энергия
        private const int energy = (int)UnitType.Energy;
        // Мощность
        private const int power = (int)UnitType.Power;
        #endregion
        #endregion
        /// <summary>
        /// Типы величин
        /// </summary>
        private static Dictionary<int, string> _typeNames;
        /// <summary>
        /// Базовые единицы для данного типа величины
        /// </summary>
        private static Dictionary<int, string> _baseUnits;
        /// <summary>
        /// Факторы преобразования, предназначенные для перевода величин к базовым единицам (умножение на фактор)
        /// </summary>
        private static Dictionary<int, Dictionary<string, double>> _scaleValues;
        /// <summary>
        /// Факторы смещения, применяемые только для величин с абстрактной нулевой точкой (например для конвертации температур из/в градусы цельсия)
        /// </summary>
        private static Dictionary<int, Dictionary<string, double>> _deltaValues;
        /// <summary>
        /// Доступность для заданных единиц измерения (в настройках конвертации)
        /// </summary>
        private static Dictionary<int, Dictionary<string, bool>> _available;
        /// <summary>
        /// Динамические факторы, требующие подгрузки из сети
        /// </summary>
        private static List<Tuple<int, string>> _dynamicFactors;
        #region Available
        /// <summary>
        /// Проверка доступности при выборе списка единиц
        /// </summary>
        private static bool _checkAvailable = true;
        #endregion

        static UnitConverter()
        {
            _typeNames = new Dictionary<int, string>();
            _baseUnits = new Dictionary<int, string>();
            _scaleValues = new Dictionary<int, Dictionary<string, double>>();
            _deltaValues = new Dictionary<int, Dictionary<string, double>>();
            _available = new Dictionary<int, Dictionary<string, bool>>();
            _dynamicFactors = new List<Tuple<int, string>>();
            int key;
            // The integer keys of every table come from the UnitType enum cast to int, as do the
            // private type constants above, so the Fill methods find their tables.
            foreach (UnitType unit in Enum.GetValues(typeof(UnitType)))
            {
                key = (int)unit;
                _typeNames.Add(key, DisplayNameConverter.GetDisplayName(unit.ToString(), null));
                _scaleValues.Add(key, new Dictionary<string, double>());
                _deltaValues.Add(key, new Dictionary<string, double>());
                _available.Add(key, new Dictionary<string, bool>());
            }
            // Unknown keeps entries in _typeNames and _available but has no scale or delta table.
            // ScaleFactors and DeltaFactors return null for it, and UnitScaleFactor returns 1.
            _scaleValues.Remove(Unknown);
            _deltaValues.Remove(Unknown);

            #region Fill
            // An empty string, not null, so Convert and ConvertBack can read BaseUnits[Unknown]
            // without throwing. The empty name then falls through the blank checks in ValueType
            // and SetDefaultUnit.
            _baseUnits[Unknown] = string.Empty;
            #region Base
            // Base quantities must be filled before derivative ones, since every derivative table
            // is built from the base tables' entries and base units.
            BasicUnits();
            #endregion
            #region Derivative
            DerivativeUnits();
            #endregion
            #endregion
        }

        #region Available
        private static void MakeAllAvailable(int type, bool value = true)
        {
            // When the check is off, nothing is written. Tables filled while it is false have no
            // availability entries, and derived types that copy availability from them get none
            // either.
            if (_checkAvailable)
            {
                var available = _available[type];
                // Every unit in the scale table gets the same flag. Units already present are
                // overwritten, so this resets any earlier per-unit choice for the type.
                foreach (var item in _scaleValues[type])
                {
                    if (available.ContainsKey(item.Key))
                        available[item.Key] = value;
                    else
                        available.Add(item.Key, value);
                }
            }
        }

        #region Basic
        public static void BasicAvailable()
        {
            LengthAvailable();
            AngleAvailable();
            MassAvailable();
            ElectricChargeAvailable();
            TimeAvailable();
            TemperatureAvailable();
            CurrencyAvailable();
        }
        #endregion
        #region Derivative
        public static void DerivativeAvailable()
        {
            DimmensionDerivativeAvailable();
            ForceAvailable();
            ForceDerivativeAvailable();
        }
        #region Dimmension derivative
        public static void DimmensionDerivativeAvailable()
        {
            AreaAvailable();
            VolumeAvailable();
            TranslationalVelocityAvailable();
            TranslationalAccelerationAvailable();
            AngularVelocityAvailable();
            AngularAccelerationAvailable();
            TranslationalMomentumAvailable();
            AngularMomentumAvailable();
            MassDensityAvailable();
            ElectricChargeDensityAvailable();
        }
        #endregion
        #region Force derivative
        public static void ForceDerivativeAvailable()
        {
            PressureAvailable();
            ForceDensityAvailable();
            MomentOfInertiaAvailable();
            TorqueAvailable();
            EnergyAvailable();
            PowerAvailable();
        }
        #endregion
        #endregion

        /// <summary>
        /// Все доступные
        /// </summary>
        public static void LengthAvailable()
        {
            MakeAllAvailable(length);
        }
        /// <summary>
        /// Все доступные
        /// </summary>
        public static void AngleAvailable()
        {
            MakeAllAvailable(angle);
        }
        /// <summary>
        /// Все доступные
        /// </summary>
        public static void MassAvailable()
        {
            MakeAllAvailable(mass);
        }
        /// <summary>
        /// Все доступные
        /// </summary>
        public static void ElectricChargeAvailable()
        {
            MakeAllAvailable(electricCharge);
        }
        /// <summary>
        /// Все доступные
        /// </summary>
        public static void TimeAvailable()
        {
            MakeAllAvailable(time);
        }
        /// <summary>
        /// Все доступные
        /// </summary>
        public static void TemperatureAvailable()
        {
            MakeAllAvailable(temperature);
        }
        /// <summary>
        /// Все доступные
        /// </summary>
        public static void CurrencyAvailable()
        {
            MakeAllAvailable(currency);
        }
        /// <summary>
        /// Все доступные
        /// </summary>
        private static void MakeAllAvailable(int type, int baseType, string nameEnd = "")
        {
            if (_checkAvailable)
            {
                var available = _available[type];
                // The flags are copied from the base type's availability, not from its scale
                // table. The base type's availability must therefore be set up first, and units
                // missing there are missing here too. For example, "km" with nameEnd "2" gives
                // "km2" with the flag of "km".
                foreach(var item in _available[baseType])
                {
                    string name = item.Key + nameEnd;
                    if (available.ContainsKey(name))
                        available[name] = item.Value;
                    else
                        available.Add(name, item.Value);
                }
            }
        }
        private static void MakeAllAvailable(int type, int baseType1, int baseType2, string nameMid = "", string nameEnd = "")
        {
            if (_checkAvailable)
            {
                var available = _available[type];
                foreach (var item1 in _available[baseType1])
                {
                    foreach (var item2 in _available[baseType2])
                    {
                        string name = item1.Key + nameMid + item2.Key + nameEnd;
                        // A combined unit is available only when both parts are available. For
                        // example, "km/h" is false if either "km" or "h" is false.
                        var value = item1.Value && item2.Value;
                        if (available.ContainsKey(name))
                            available[name] = value;
                        else
                            available.Add(name, value);
                    }
                }
            }
        }
        private static void MakeAllAvailableWithLimits(int type, int baseType1, int baseType2, string nameMid = "", string nameEnd = "",
            string forbidden1 = "/", string forbidden2 = "/", string forbiddenResult = "!")
        {
            if (_checkAvailable)
            {
                var available = _available[type];
                // Base names containing forbidden1 or forbidden2 are skipped, which by default
                // drops already composite units such as "kg-m/s2". Results containing
                // forbiddenResult are also dropped. This mirrors the filter used when the matching
                // scale table is built, so both hold the same names.
                foreach (var item1 in _available[baseType1].Where(item => !item.Key.Contains(forbidden1)))
                {
                    foreach (var item2 in _available[baseType2].Where(item => !item.Key.Contains(forbidden2)))
                    {
                        string name = item1.Key + nameMid + item2.Key + nameEnd;
                        if (name.Contains(forbiddenResult))
                            continue;
                        var value = item1.Value && item2.Value;
                        
                        if (available.ContainsKey(name))
                            available[name] = value;
                        else
                            available.Add(name, value);
                    }
                }
            }
        }
        private static void AvailableSet(Dictionary<string, bool> available, string key, string referenceKey)
        {
            // The reference key must already exist, or the indexer throws KeyNotFoundException.
            // Callers below set each alias from one set just before it, so their order matters.
            if (available.ContainsKey(key))
                available[key] = available[referenceKey];
            else
                available.Add(key, available[referenceKey]);
        }
        #endregion
        #region Units
        #region Basic
        public static void BasicUnits()
        {
            LengthUnits();
            AngleUnits();
            MassUnits();
            ElectricChargeUnits();
            TimeUnits();
            TemperatureUnits();
            CurrencyUnits();
        }
        #endregion
        #region Derivative
        public static void DerivativeUnits()
        {
            DimmensionDerivativeUnits();
            ForceUnits();
            ForceDerivativeUnits();
        }
        #region Dimmension derivative
        public static void DimmensionDerivativeUnits()
        {
            // Area and volume come first because velocity, density and the force-derived types
            // read them.
            AreaUnits();
            VolumeUnits();
            TranslationalVelocityUnits();
            TranslationalAccelerationUnits();
            AngularVelocityUnits();
            AngularAccelerationUnits();
            TranslationalMomentumUnits();
            AngularMomentumUnits();
            MassDensityUnits();
            ElectricChargeDensityUnits();
        }
        #endregion
        #region Force derivative
        public static void ForceDerivativeUnits()
        {
            // Pressure, force density, moment of inertia and torque read force or length. Energy
            // copies torque and power reads energy, so these three must stay in this order.
            PressureUnits();
            ForceDensityUnits();
            MomentOfInertiaUnits();
            TorqueUnits();
            EnergyUnits();
            PowerUnits();
        }
        #endregion
        #endregion

        #region Units
        #region Length
        /// <summary>
        /// Доступные единицы длины
        /// </summary>
        public static void LengthUnits()
        {
            _baseUnits[length] = "m";
            var scaleValues = _scaleValues[length];
            scaleValues.Add("m", 1);
            scaleValues.Add("mm", 0.001);
            scaleValues.Add("cm", 0.01);
            scaleValues.Add("dm", 0.1);
            scaleValues.Add("hm", 100);
            scaleValues.Add("km", 1000);
            scaleValues.Add(@"in", 0.0254);
            scaleValues.Add(@"ft", 0.3048);
            scaleValues.Add(@"yd", 0.9144);
            scaleValues.Add(@"mi", 1609.344);
            // The apostrophe and double quote are aliases with the same factors as "ft" and "in".
            // The same names also exist in the angle table, so a lookup by unit alone resolves
            // them to whichever type is enumerated first.
            scaleValues.Add(@"'", 0.3048);
            scaleValues.Add(@"""", 0.0254);

            LengthAvailable();
        }
        #endregion
        #region Angle
        /// <summary>
        /// Доступные единицы угла
        /// </summary>
        public static void AngleUnits()
        {
            _baseUnits[angle] = "rad";
            var scaleValues = _scaleValues[angle];
            scaleValues.Add("°", 1);
            scaleValues.Add("'", 1.0/60.0);
            scaleValues.Add(@"""", 1.0/60.0/60.0);
            // Angle factors are relative to the degree, which has factor 1. "rad" is 360 / 2π ≈
            // 57.2958 and "grad" is 0.9, even though "rad" is named as the base unit. Derived
            // angular base units are matched against that 57.2958 factor, for example "rad/s" at
            // 57.2958 / 1.
            scaleValues.Add("rad", 360.0 / (PI * 2));
            scaleValues.Add("grad", 360.0/400.0);
            scaleValues.Add("deg", 1);
            scaleValues.Add("min", 1.0/60.0);
            scaleValues.Add("sec", 1.0/60.0/60.0);

            AngleAvailable();
        }
        #endregion
        #region Mass
        /// <summary>
        /// Доступные единицы массы
        /// </summary>
        public static void MassUnits()
        {
            _baseUnits[mass] = "kg";
            var scaleValues = _scaleValues[mass];
            scaleValues.Add("kg", 1);
            scaleValues.Add("g", 0.001);
            scaleValues.Add("t", 1000);
            scaleValues.Add("dag", 0.01);
            // "ip", "lbm" and "lb" all have the pound-mass factor, and the "k" forms are 1000
            // times it. "ip", "kip" and "lb" are also force units, which makes a lookup by unit
            // alone ambiguous.
            scaleValues.Add("ip", 0.45359237);
            scaleValues.Add("kip", 0.45359237 * 1000);
            scaleValues.Add("lbm", 0.45359237);
            scaleValues.Add("klbm", 0.45359237 * 1000);
            scaleValues.Add("lb", 0.45359237);
            scaleValues.Add("klb", 0.45359237 * 1000);
            scaleValues.Add("sl", 14.593903);

            MassAvailable();
        }
        #endregion
        #region ElectricCharge
        /// <summary>
        /// Доступные единицы электрического заряда
        /// </summary>
        public static void ElectricChargeUnits()
        {
            _baseUnits[electricCharge] = "C";
            var scaleValues = _scaleValues[electricCharge];
            scaleValues.Add("C", 1);

            ElectricChargeAvailable();
        }
        #endregion
        #region Time
        /// <summary>
        /// Доступные единицы времени
        /// </summary>
        public static void TimeUnits()
        {
            _baseUnits[time] = "s";
            var scaleValues = _scaleValues[time];
            scaleValues.Add("s", 1);
            scaleValues.Add("h", 3600);
            scaleValues.Add("d", 86400);

            TimeAvailable();
        }
        #endregion
        #region Temperature
        /// <summary>
        /// Доступные единицы температуры
        /// </summary>
        public static void TemperatureUnits()
        {
            _baseUnits[temperature] = "°C";
            var scaleValues = _scaleValues[temperature];
            var deltaValues = _deltaValues[temperature];
            // As in the other tables, a value in a unit goes to the base unit as value * scale +
            // delta. The scale is 1 for both Celsius and Kelvin; only the delta tells them apart.
            // Celsius, the base unit, has delta 0.
            scaleValues.Add("°C", 1);
            scaleValues.Add("K", 1);
            scaleValues.Add("°F", 1 / 1.8);

            // A delta entry is given explicitly for each of the three units, so UnitDeltaFactor
            // never falls back to its default for temperature.
            deltaValues.Add("K", -273.15);
            deltaValues.Add("°C", 0);
            deltaValues.Add("°F", -32 / 1.8);
            // °C = K - 273.15
            // °C = (°F - 32) / 1.8 = °F / 1.8 - 32 / 1.8

            TemperatureAvailable();
        }
        #endregion
        #region Currency
        /// <summary>
        /// Доступные единицы валют
        /// </summary>
        public static void CurrencyUnits()
        {
            _baseUnits[currency] = "$";
            var scaleValues = _scaleValues[currency];
            scaleValues.Add("$", 1);
            // Currency factors are amounts of "$" per unit, so 10 "€" is 10 * 1.3647 = 13.647 "$".
            scaleValues.Add("€", 1.3647);
            scaleValues.Add("£", 1.6456);
            scaleValues.Add("¥", 0.009586);
            scaleValues.Add("CHF", 1.110371);
            scaleValues.Add("PLN", 0.3277080004789518);

            // Every currency unit is recorded as a factor to be refreshed from the network. The
            // values set above are only starting figures relative to "$".
            foreach (var item in scaleValues)
                _dynamicFactors.Add(new Tuple<int, string>(currency, item.Key));

            CurrencyAvailable();
        }
        #endregion
        #endregion
        #region Dimmension derivative
        #region Area
        /// <summary>
        /// Площадь
        /// </summary>
        public static void AreaAvailable()
        {
            MakeAllAvailable(area, length, '2'.ToString());
        }
        /// <summary>
        /// Величины измерения площади зависят от базовой длины (размерные)
        /// </summary>
        public static void AreaUnits()
        {
            var scaleValues = _scaleValues[area];
            foreach (var item in _scaleValues[length])
                scaleValues.Add(item.Key + '2', Math.Pow(item.Value, 2));
            AreaAvailable();
            // This is the squared factor of the length base unit: "m" has 1, so the target is 1.
            // The first area entry with exactly that factor ("m2") becomes the area base unit. The
            // exact == comparison works because both sides come from the same Math.Pow on the same
            // double.
            var baseFactor = Math.Pow(ScaleValues[length][BaseUnits[length]], 2);
            var check = scaleValues.FirstOrDefault(item => item.Value == baseFactor);
            // If no entry matches, a default KeyValuePair has a null key. The first enumerated
            // unit is then taken instead, and the base unit stays null only if the table is empty.
            _baseUnits[area] = string.IsNullOrWhiteSpace(check.Key) ? scaleValues.FirstOrDefault().Key : check.Key;
        }
        #endregion
        #region Volume
        /// <summary>
        /// Объем
        /// </summary>
        public static void VolumeAvailable()
        {
            MakeAllAvailable(volume, length, '3'.ToString());
        }
        /// <summary>
        /// Величины измерения объема зависят от базовой длины (размерные)
        /// </summary>
        public static void VolumeUnits()
        {
            var scaleValues = _scaleValues[volume];
            foreach (var item in _scaleValues[length])
                scaleValues.Add(item.Key + '3', Math.Pow(item.Value, 3));
            VolumeAvailable();
            var baseFactor = Math.Pow(ScaleValues[length][BaseUnits[length]], 3);
            var check = scaleValues.FirstOrDefault(item => item.Value == baseFactor);
            _baseUnits[volume] = string.IsNullOrWhiteSpace(check.Key) ? scaleValues.FirstOrDefault().Key : check.Key;
        }
        #endregion
        #region Translational Velocity
        /// <summary>
        /// Скорость
        /// </summary>
        public static void TranslationalVelocityAvailable()
        {
            MakeAllAvailable(translationalVelocity, length, time, "/");
        }
        /// <summary>
        /// Величины измерения трансляционной скорости зависят от базовой длины и времени (размерные)
        /// </summary>
        public static void TranslationalVelocityUnits()
        {
            var scaleValues = _scaleValues[translationalVelocity];
            foreach (var item1 in _scaleValues[length])
                foreach (var item2 in _scaleValues[time])
                    scaleValues.Add(item1.Key + '/' + item2.Key, item1.Value / item2.Value);
            TranslationalVelocityAvailable();
            var baseFactor = ScaleValues[length][BaseUnits[length]] / ScaleValues[time][BaseUnits[time]];
            var check = scaleValues.FirstOrDefault(item => item.Value == baseFactor);
            _baseUnits[translationalVelocity] = string.IsNullOrWhiteSpace(check.Key) ? scaleValues.FirstOrDefault().Key : check.Key;
        }
        #endregion
        #region Translational Acceleration
        /// <summary>
        /// Ускорение
        /// </summary>
        public static void TranslationalAccelerationAvailable()
        {
            MakeAllAvailable(translationalAcceleration, length, time, "/", '2'.ToString());
        }
        /// <summary>
        /// Величины измерения трансляционного ускорения зависят от базовой длины и времени (размерные)
        /// </summary>
        public static void TranslationalAccelerationUnits()
        {
            var scaleValues = _scaleValues[translationalAcceleration];
            foreach (var item1 in _scaleValues[length])
                foreach (var item2 in _scaleValues[time])
                    scaleValues.Add(item1.Key + '/' + item2.Key + '2', item1.Value / Math.Pow(item2.Value, 2));
            TranslationalAccelerationAvailable();
            var baseFactor = ScaleValues[length][BaseUnits[length]] / Math.Pow(ScaleValues[time][BaseUnits[time]], 2);
            var check = scaleValues.FirstOrDefault(item => item.Value == baseFactor);
            _baseUnits[translationalAcceleration] = string.IsNullOrWhiteSpace(check.Key) ? scaleValues.FirstOrDefault().Key : check.Key;
        }
        #endregion
        #region Angular Velocity
        /// <summary>
        /// Углова скорость
        /// </summary>
        public static void AngularVelocityAvailable()
        {
            MakeAllAvailable(angularVelocity, angle, time, "/");
        }
        /// <summary>
        /// Величины измерения углоой скорости зависят от базового угла и времени (размерные)
        /// </summary>
        public static void AngularVelocityUnits()
        {
            var scaleValues = _scaleValues[angularVelocity];
            foreach (var item1 in _scaleValues[angle])
                foreach (var item2 in _scaleValues[time])
                    scaleValues.Add(item1.Key + '/' + item2.Key, item1.Value / item2.Value);
            AngularVelocityAvailable();
            // The angle base factor is the "rad" entry (≈57.2958), not 1. The match therefore
            // lands on "rad/s" because it was built from the same two doubles.
            var baseFactor = ScaleValues[angle][BaseUnits[angle]] / ScaleValues[time][BaseUnits[time]];
            var check = scaleValues.FirstOrDefault(item => item.Value == baseFactor);
            _baseUnits[angularVelocity] = string.IsNullOrWhiteSpace(check.Key) ? scaleValues.FirstOrDefault().Key : check.Key;
        }
        #endregion
        #region Angular Acceleration
        /// <summary>
        /// Угловое ускорение
        /// </summary>
        public static void AngularAccelerationAvailable()
        {
            MakeAllAvailable(angularAcceleration, angle, time, "/", '2'.ToString());
        }
        /// <summary>
        /// Величины измерения углового ускорения зависят от базового угла и времени (размерные)
        /// </summary>
        public static void AngularAccelerationUnits()
        {
            var scaleValues = _scaleValues[angularAcceleration];
            foreach (var item1 in _scaleValues[angle])
                foreach (var item2 in _scaleValues[time])
                    scaleValues.Add(item1.Key + '/' + item2.Key + '2', item1.Value / Math.Pow(item2.Value, 2));
            AngularAccelerationAvailable();
            var baseFactor = ScaleValues[angle][BaseUnits[angle]] / Math.Pow(ScaleValues[time][BaseUnits[time]], 2);
            var check = scaleValues.FirstOrDefault(item => item.Value == baseFactor);
            _baseUnits[angularAcceleration] = string.IsNullOrWhiteSpace(check.Key) ? scaleValues.FirstOrDefault().Key : check.Key;
        }
        #endregion
        #region Translational Momentum
        /// <summary>
        /// Импульс
        /// </summary>
        public static void TranslationalMomentumAvailable()
        {
            MakeAllAvailable(translationalMomentum, mass, translationalVelocity, "-");
        }
        /// <summary>
        /// Величины измерения трансляционного импульса зависят от базовой массы и трансляционной скорости (размерные)
        /// </summary>
        public static void TranslationalMomentumUnits()
        {
            var scaleValues = _scaleValues[translationalMomentum];
            string key;
            foreach (var item1 in _scaleValues[mass])
            {
                foreach (var item2 in _scaleValues[translationalVelocity])
                {
                    key = item1.Key + '-' + item2.Key;
                    // The mass factor is multiplied by the velocity factor, so "t-km/h" is 1000 *
                    // 0.27778 ≈ 277.78.
                    scaleValues.Add(key, item1.Value * item2.Value);
                }
            }
            TranslationalMomentumAvailable();
            var baseFactor = ScaleValues[mass][BaseUnits[mass]] * ScaleValues[translationalVelocity][BaseUnits[translationalVelocity]];
            var check = scaleValues.FirstOrDefault(item => item.Value == baseFactor);
            _baseUnits[translationalMomentum] = string.IsNullOrWhiteSpace(check.Key) ? scaleValues.FirstOrDefault().Key : check.Key;
        }
        #endregion
        #region Angular Momentum
        /// <summary>
        /// Момент импульса
        /// </summary>
        public static void AngularMomentumAvailable()
        {
            MakeAllAvailable(angularMomentum, mass, angularVelocity, "-");
        }
        /// <summary>
        /// Величины измерения углового момента импульса зависят от базовых массы и угловой скорости (размерные)
        /// </summary>
        public static void AngularMomentumUnits()
        {
            var scaleValues = _scaleValues[angularMomentum];
            string key;
            foreach (var item1 in _scaleValues[mass])
            {
                foreach (var item2 in _scaleValues[angularVelocity])
                {
                    key = item1.Key + '-' + item2.Key;
                    scaleValues.Add(key, item1.Value * item2.Value);
                }
            }
            AngularMomentumAvailable();
            var baseFactor = ScaleValues[mass][BaseUnits[mass]] * ScaleValues[angularVelocity][BaseUnits[angularVelocity]];
            var check = scaleValues.FirstOrDefault(item => item.Value == baseFactor);
            _baseUnits[angularMomentum] = string.IsNullOrWhiteSpace(check.Key) ? scaleValues.FirstOrDefault().Key : check.Key;
        }
        #endregion
        #region Mass Density
        /// <summary>
        /// Плотность
        /// </summary>
        public static void MassDensityAvailable()
        {
            MakeAllAvailable(massDensity, mass, volume, "/");
            // Дополнительные
            if (_checkAvailable)
            {
                var available = _available[massDensity];
                if (available.ContainsKey("lbm/ft3"))
                {
                    // The aliases are added only when missing, so a choice made for them before
                    // this call survives. The scale-table branch instead always adds them.
                    if (!available.ContainsKey("pcf"))
                        available.Add("pcf", available["lbm/ft3"]);
                    if (!available.ContainsKey("kcf"))
                        available.Add("kcf", available["pcf"]);
                }
            }
        }
        /// <summary>
        /// Величины измерения массовой плотности зависят от базовастей массы и объема (размерные)
        /// </summary>
        public static void MassDensityUnits()
        {
            var scaleValues = _scaleValues[massDensity];
            foreach (var item1 in _scaleValues[volume])
                foreach (var item2 in _scaleValues[mass])
                    scaleValues.Add(item2.Key + '/' + item1.Key, item2.Value / item1.Value);
            // Дополнительные
            if (scaleValues.ContainsKey("lbm/ft3"))
            {
                // "pcf" is an alias for "lbm/ft3" and "kcf" is 1000 times it. They are added only
                // when the "lbm/ft3" pair exists, that is, when both "lbm" and "ft" are defined.
                scaleValues.Add("pcf", scaleValues["lbm/ft3"]);
                scaleValues.Add("kcf", scaleValues["pcf"] * 1000);
            }
            MassDensityAvailable();
            var baseFactor = ScaleValues[mass][BaseUnits[mass]] / ScaleValues[volume][BaseUnits[volume]];
            var check = scaleValues.FirstOrDefault(item => item.Value == baseFactor);
            _baseUnits[massDensity] = string.IsNullOrWhiteSpace(check.Key) ? scaleValues.FirstOrDefault().Key : check.Key;
        }
        #endregion
        #region ElectricCharge Density
        /// <summary>
        /// Электрическая плотность
        /// </summary>
        public static void ElectricChargeDensityAvailable()
        {
            MakeAllAvailable(electricChargeDensity, electricCharge, volume, "/");
        }
        /// <summary>
        /// Величины измерения электрической плотности зависят от базовых электричесвкого заряда и объема (размерные)
        /// </summary>
        public static void ElectricChargeDensityUnits()
        {
            var scaleValues = _scaleValues[electricChargeDensity];
            foreach (var item1 in _scaleValues[volume])
                foreach (var item2 in _scaleValues[electricCharge])
                    scaleValues.Add(item2.Key + '/' + item1.Key, item2.Value / item1.Value);
            ElectricChargeDensityAvailable();
            var baseFactor = ScaleValues[electricCharge][BaseUnits[electricCharge]] / ScaleValues[volume][BaseUnits[volume]];
            var check = scaleValues.FirstOrDefault(item => item.Value == baseFactor);
            _baseUnits[electricChargeDensity] = string.IsNullOrWhiteSpace(check.Key) ? scaleValues.FirstOrDefault().Key : check.Key;
        }
        #endregion
        #region Force
        /// <summary>
        /// Сила
        /// </summary>
        public static void ForceAvailable()
        {
            MakeAllAvailable(force, mass, translationalAcceleration, "-");
            // Дополнительные
            if (_checkAvailable)
            {
                var available = _available[force];
                if (available.ContainsKey("kg-m/s2"))
                {
                    // The alias flags follow the composite flag: "N" from "kg-m/s2", then "kN" and
                    // "dyn" from "N". "kgf" gets no availability entry here, so with the check on
                    // it is not listed.
                    AvailableSet(available, "N", "kg-m/s2");
                    AvailableSet(available, "kN", "N");
                    AvailableSet(available, "dyn", "N");
                }
                if (available.ContainsKey("lbm-ft/s2"))
                {
                    // "lb" must be set before "lbf", "p" and "ip", and "p" before "kp", because
                    // each AvailableSet reads a key written just before it.
                    AvailableSet(available, "lb", "lbm-ft/s2");
                    AvailableSet(available, "lbf", "lb");
                    AvailableSet(available, "p", "lb");
                    AvailableSet(available, "kp", "p");
                    AvailableSet(available, "ip", "lb");
                    AvailableSet(available, "kip", "ip");
                    AvailableSet(available, "pdl", "lb");
                }
            }
        }
        /// <summary>
        /// Величины измерения силы зависят от базовых массы и ускорения (размерные)
        /// </summary>
        public static void ForceUnits()
        {
            var scaleValues = _scaleValues[force];
            string key;
            foreach (var item1 in _scaleValues[mass])
            {
                foreach (var item2 in _scaleValues[translationalAcceleration])
                {
                    key = item1.Key + '-' + item2.Key;
                    scaleValues.Add(key, item1.Value * item2.Value);
                }
            }
            // Дополнительные
            if (scaleValues.ContainsKey("kg-m/s2"))
            {
                // "N" is the same factor as "kg-m/s2" (1 * 1 = 1), so "kN" is 1000, "dyn" is 1e-5
                // and "kgf" is 9.80665.
                scaleValues.Add("N", scaleValues["kg-m/s2"]);
                scaleValues.Add("kN", scaleValues["N"] * 1000);
                scaleValues.Add("dyn", scaleValues["N"] * 0.00001);
                scaleValues.Add("kgf", scaleValues["N"] * 9.80665);
            }
            if (scaleValues.ContainsKey("lbm-ft/s2"))
            {
                // "lbm-ft/s2" is 0.45359237 * 0.3048 ≈ 0.138255, so "lbf" is ≈0.138255 * 32.174049
                // ≈ 4.44822. "lb" and "ip" equal it, "kip" is 1000 times it, "kp" is 2.2046 times
                // it, and "p" is 0.001 of "kp".
                scaleValues.Add("lbf", scaleValues["lbm-ft/s2"] * 32.174049);
                scaleValues.Add("lb", scaleValues["lbf"]);
                scaleValues.Add("kp", scaleValues["lbf"] * 2.2046);
                scaleValues.Add("p", scaleValues["kp"] * 0.001);
                scaleValues.Add("ip", scaleValues["lbf"]);
                scaleValues.Add("kip", scaleValues["ip"] * 1000);
                // "pdl" is exactly one "lbm-ft/s2", without the 32.174049 multiplier.
                scaleValues.Add("pdl", scaleValues["lbm-ft/s2"]);
            }
            ForceAvailable();
            var baseFactor = ScaleValues[mass][BaseUnits[mass]] * ScaleValues[translationalAcceleration][BaseUnits[translationalAcceleration]];
            var check = scaleValues.FirstOrDefault(item => item.Value == baseFactor);
            _baseUnits[force] = string.IsNullOrWhiteSpace(check.Key) ? scaleValues.FirstOrDefault().Key : check.Key;
        }
        #endregion
        #region Pressure
        /// <summary>
        /// Давление
        /// </summary>
        public static void PressureAvailable()
        {
            // The same filter as PressureUnits, so availability keys match the generated scale
            // keys.
            MakeAllAvailableWithLimits(pressure, force, area, "/", "", "/", "/", "!");
            // Дополнительные
            if (_checkAvailable)
            {
                var available = _available[pressure];
                #region All
                if (available.ContainsKey("N/m2"))
                {
                    AvailableSet(available, "Pa", "N/m2");
                    AvailableSet(available, "mPa", "Pa");
                    AvailableSet(available, "kPa", "Pa");
                    AvailableSet(available, "bar", "Pa");
                    AvailableSet(available, "MPa", "Pa");
                    AvailableSet(available, "GPa", "Pa");
                    AvailableSet(available, "at", "Pa");
                    AvailableSet(available, "atm", "Pa");
                }

                if (available.ContainsKey("lbf/in2"))
                {
                    AvailableSet(available, "psi", "lbf/in2");
                    AvailableSet(available, "ksi", "psi");
                }

                if (available.ContainsKey("lbf/ft2"))
                {
                    AvailableSet(available, "psf", "lbf/ft2");
                    AvailableSet(available, "ksf", "psf");
                }
                #endregion
            }
        }
        /// <summary>
        /// Величины измерения давления зависят от базовой силы и площади с исключением дополнительно заданных единиц (почти все)
        /// </summary>
        public static void PressureUnits()
        {
            var scaleValues = _scaleValues[pressure];
            string key;
            // Force names containing '/' are excluded, leaving only the plain force names ("N",
            // "kN", "lbf" and so on) as numerators. This keeps out names with two slashes.
            foreach (var item1 in _scaleValues[force].Where(item => !item.Key.Contains('/')))
            {
                foreach (var item2 in _scaleValues[area])
                {
                    key = item1.Key + '/' + item2.Key;
                    try
                    {
                        // Dictionary.Add throws on a duplicate name. The exception is swallowed,
                        // so the first factor written for a name is kept and the rest of the loop
                        // continues.
                        scaleValues.Add(key, item1.Value / item2.Value);
                    }
                    catch { }
                }
            }
            // Дополнительные
            #region All
            if (scaleValues.ContainsKey("N/m2"))
            {
                // These aliases scale "N/m2": "kPa" 1000, "bar" 1e5, "MPa" 1e6, "GPa" 1e9, "at"
                // 98066.5, "atm" 101325 and "mPa" 0.001. None is added unless "N/m2" exists.
                scaleValues.Add("Pa", scaleValues["N/m2"]);
                scaleValues.Add("mPa", scaleValues["Pa"] * 0.001);
                scaleValues.Add("kPa", scaleValues["Pa"] * 1000);
                scaleValues.Add("bar", scaleValues["Pa"] * 100000);
                scaleValues.Add("MPa", scaleValues["Pa"] * 1000000);
                scaleValues.Add("GPa", scaleValues["Pa"] * 1000000000);
                scaleValues.Add("at", scaleValues["Pa"] * 98066.5);
                scaleValues.Add("atm", scaleValues["Pa"] * 101325);
            }

            if (scaleValues.ContainsKey("lbf/in2"))
            {
                // "psi" is "lbf/in2" ≈ 4.44822 / 0.00064516 ≈ 6894.76, and "ksi" is 1000 times it.
                scaleValues.Add("psi", scaleValues["lbf/in2"]);
                scaleValues.Add("ksi", scaleValues["psi"] * 1000);
            }

            if (scaleValues.ContainsKey("lbf/ft2"))
            {
                // "psf" is "lbf/ft2" ≈ 4.44822 / 0.09290304 ≈ 47.88, and "ksf" is 1000 times it.
                scaleValues.Add("psf", scaleValues["lbf/ft2"]);
                scaleValues.Add("ksf", scaleValues["psf"] * 1000);
            }
            #endregion
            PressureAvailable();
            var baseFactor = ScaleValues[force][BaseUnits[force]] / ScaleValues[area][BaseUnits[area]];
            var check = scaleValues.FirstOrDefault(item => item.Value == baseFactor);
            _baseUnits[pressure] = string.IsNullOrWhiteSpace(check.Key) ? scaleValues.FirstOrDefault().Key : check.Key;
        }
        #endregion
        #region Force Density
        /// <summary>
        /// Плотность силы
        /// </summary>
        public static void ForceDensityAvailable()
        {
            MakeAllAvailableWithLimits(forceDensity, force, volume, "/", "", "/", "/", "!");
            // Дополнительные
            if (_checkAvailable)
            {
                var available = _available[forceDensity];
                if (available.ContainsKey("lbf/ft3"))
                {
                    // Both "pcf" and "kcf" take the "lbf/ft3" flag directly, unlike the
                    // mass-density aliases, which chain "kcf" from "pcf".
                    AvailableSet(available, "pcf", "lbf/ft3");
                    AvailableSet(available, "kcf", "lbf/ft3");
                }

                if (available.ContainsKey("lbf/in3"))
                {
                    AvailableSet(available, "pci", "lbf/in3");
                    AvailableSet(available, "kci", "lbf/in3");
                }
            }
        }
        /// <summary>
        /// Величины измерения плотности силы зависят от базовой силы и объема с исключением дополнительно заданных единиц (почти все)
        /// </summary>
        public static void ForceDensityUnits()
        {
            var scaleValues = _scaleValues[forceDensity];
            foreach (var item1 in _scaleValues[volume])
                foreach (var item2 in _scaleValues[force].Where(item => !item.Key.Contains('/')))
                    scaleValues.Add(item2.Key + '/' + item1.Key, item2.Value / item1.Value);
            // Дополнительные
            if (scaleValues.ContainsKey("lbf/ft3"))
            {
                // "pcf" here is a force density, while the mass-density table holds its own "pcf".
                // A lookup by unit alone returns whichever type is enumerated first.
                scaleValues.Add("pcf", scaleValues["lbf/ft3"]);
                scaleValues.Add("kcf", scaleValues["lbf/ft3"] * 1000);
            }

            if (scaleValues.ContainsKey("lbf/in3"))
            {
                scaleValues.Add("pci", scaleValues["lbf/in3"]);
                scaleValues.Add("kci", scaleValues["lbf/in3"] * 1000);
            }
            ForceDensityAvailable();
            var baseFactor = ScaleValues[force][BaseUnits[force]] / ScaleValues[volume][BaseUnits[volume]];
            var check = scaleValues.FirstOrDefault(item => item.Value == baseFactor);
            _baseUnits[forceDensity] = string.IsNullOrWhiteSpace(check.Key) ? scaleValues.FirstOrDefault().Key : check.Key;
        }
        #endregion
        #region Moment of Inertia
        /// <summary>
        /// Момент инерции
        /// </summary>
        public static void MomentOfInertiaAvailable()
        {
            MakeAllAvailable(momentOfInertia, mass, length , "-");
        }
        /// <summary>
        /// Величины измерения момента инерции зависят от базовых массы и длины (размерные)
        /// </summary>
        public static void MomentOfInertiaUnits()
        {
            var scaleValues = _scaleValues[momentOfInertia];
            string key;
            foreach (var item1 in _scaleValues[mass])
            {
                foreach (var item2 in _scaleValues[length])
                {
                    key = item1.Key + '-' + item2.Key;
                    // Mass times length, so "t-km" is 1000 * 1000 = 1e6.
                    scaleValues.Add(key, item1.Value * item2.Value);
                }
            }
            MomentOfInertiaAvailable();
            var baseFactor = ScaleValues[mass][BaseUnits[mass]] * ScaleValues[length][BaseUnits[length]];
            var check = scaleValues.FirstOrDefault(item => item.Value == baseFactor);
            _baseUnits[momentOfInertia] = string.IsNullOrWhiteSpace(check.Key) ? scaleValues.FirstOrDefault().Key : check.Key;
        }
        #endregion
        #region Torque
        /// <summary>
        /// Крутящий момент
        /// </summary>
        public static void TorqueAvailable()
        {
            MakeAllAvailableWithLimits(torque, force, length, "-", "", "/", "/", "!");
        }
        /// <summary>
        /// Величины измерения крутящего момента зависят от базовой силы и длины с исключением дополнительно заданных единиц (почти все)
        /// </summary>
        public static void TorqueUnits()
        {
            var scaleValues = _scaleValues[torque];
            string key;
            foreach (var item1 in _scaleValues[force].Where(item => !item.Key.Contains('/')))
            {
                foreach (var item2 in _scaleValues[length])
                {
                    key = item1.Key + '-' + item2.Key;
                    // Force times length with plain force names only, so "N-m" is 1 and "kN-m" is
                    // 1000.
                    scaleValues.Add(key, item1.Value * item2.Value);
                }
            }
            TorqueAvailable();
            var baseFactor = ScaleValues[force][BaseUnits[force]] * ScaleValues[length][BaseUnits[length]];
            var check = scaleValues.FirstOrDefault(item => item.Value == baseFactor);
            _baseUnits[torque] = string.IsNullOrWhiteSpace(check.Key) ? scaleValues.FirstOrDefault().Key : check.Key;
        }
        #endregion
        #region Energy
        /// <summary>
        /// Энергия
        /// </summary>
        public static void EnergyAvailable()
        {
            // Availability is copied from torque without a suffix, matching the verbatim copy of
            // scale entries.
            MakeAllAvailable(energy, torque);
            // Дополнительные
            if (_checkAvailable)
            {
                var available = _available[energy];
                if (available.ContainsKey("N-m"))
                {
                    AvailableSet(available, "J", "N-m");
                    // This check always finds "kJ" missing on first fill, so "kJ" then follows
                    // "J". A later call leaves an existing "kJ" flag untouched, while "J" is reset
                    // from "N-m" each time.
                    if (!available.ContainsKey("kJ"))
                        AvailableSet(available, "kJ", "J");
                }
            }
        }
        /// <summary>
        /// Величины измерения крутящего момента совпадают
        /// </summary>
        public static void EnergyUnits()
        {
            var scaleValues = _scaleValues[energy];
            foreach (var item1 in _scaleValues[torque])
                scaleValues.Add(item1.Key, item1.Value);
            if (scaleValues.ContainsKey("N-m"))
            {
                // "J" equals "N-m" and "kJ" is 1000 times it. They are added only when "N-m"
                // exists among the copied torque units.
                scaleValues.Add("J", scaleValues["N-m"]);
                scaleValues.Add("kJ", 1000 * scaleValues["J"]);
            }
            EnergyAvailable();
            var baseFactor = ScaleValues[torque][BaseUnits[torque]];
            var check = scaleValues.FirstOrDefault(item => item.Value == baseFactor);
            _baseUnits[energy] = string.IsNullOrWhiteSpace(check.Key) ? scaleValues.FirstOrDefault().Key : check.Key;
        }
        #endregion
        #region Power
        /// <summary>
        /// Мощность
        /// </summary>
        public static void PowerAvailable()
        {
            // Energy names containing '/' are skipped here, but the scale loop in PowerUnits does
            // not filter them. Such scale entries therefore get no availability entry.
            MakeAllAvailableWithLimits(power, energy, time, "/", "", "/", "/", "!");
            // Дополнительные
            if (_checkAvailable)
            {
                var available = _available[power];
                if (available.ContainsKey("J/s"))
                {
                    // "W" and "kW" keep any flag already set, unlike the chained AvailableSet
                    // calls in other types.
                    if (!available.ContainsKey("W"))
                        AvailableSet(available, "W", "J/s");
                    if (!available.ContainsKey("kW"))
                        AvailableSet(available, "kW", "W");
                }
            }
        }
        /// <summary>
        /// Величины измерения мощности зависят от базовой энергии и времени с исключением дополнительно заданных единиц (почти все)
        /// </summary>
        public static void PowerUnits()
        {
            var scaleValues = _scaleValues[power];
            string key;
            foreach (var item1 in _scaleValues[energy])
            {
                foreach (var item2 in _scaleValues[time])
                {
                    key = item1.Key + '/' + item2.Key;
                    // Energy names are combined with every time unit, so "kJ/h" is 1000 / 3600 ≈
                    // 0.27778.
                    scaleValues.Add(key, item1.Value / item2.Value);
                }
            }
            // Дополнительные
            if (scaleValues.ContainsKey("J/s"))
            {
                // "W" equals "J/s" and "kW" is 1000 times it.
                scaleValues.Add("W", scaleValues["J/s"]);
                scaleValues.Add("kW", 1000 * scaleValues["W"]);
            }
            PowerAvailable();
            var baseFactor = ScaleValues[energy][BaseUnits[energy]] / ScaleValues[time][BaseUnits[time]];
            var check = scaleValues.FirstOrDefault(item => item.Value == baseFactor);
            _baseUnits[power] = string.IsNullOrWhiteSpace(check.Key) ? scaleValues.FirstOrDefault().Key : check.Key;
        }
        #endregion
        #endregion
        #endregion

        #region Lists
        #region Accessors
        /// <summary>
        /// Проверка доступности при выборе списка единиц
        /// </summary>
        public static bool CheckAvailable 
        {
            get
            {
                return _checkAvailable;
            }
            set
            {
                // Turning the check off does not clear stored flags. It only makes the lists and
                // UnitAvailable ignore them, and it stops the *Available methods from writing.
                _checkAvailable = value;
            }
        }
        /// <summary>
        /// Доспутность для заданных единиц измерения (в настройках конвертации)
        /// </summary>
        public static Dictionary<int, Dictionary<string, bool>> Available
        {
            get
            {
                return _available;
            }
        }
        /// <summary>
        /// Типы величин
        /// </summary>
        public static Dictionary<int, string> TypeNames
        {
            get
            {
                return _typeNames;
            }
        }
        /// <summary>
        /// Базовые единицы для данного типа величины
        /// </summary>
        public static Dictionary<int, string> BaseUnits
        {
            get
            {
                return _baseUnits;
            }
        }
        /// <summary>
        /// Факторы преобразования, предназначенные для перевода величин к базовым единицам (умножение на фактор)
        /// </summary>
        public static Dictionary<int, Dictionary<string, double>> ScaleValues
        {
            get
            {
                return _scaleValues;
            }
        }
        /// <summary>
        /// Факторы смещения, применяемые только для величин с абстрактной нулевой точкой (например для конвертации температур из/в градусы цельсия)
        /// </summary>
        public static Dictionary<int, Dictionary<string, double>> DeltaValues
        {
            get
            {
                return _deltaValues;
            }
        }
        /// <summary>
        /// Динамические факторы, требующие подгрузки из сети
        /// </summary>
        public static List<Tuple<int, string>> DynamicFactors
        {
            get
            {
                return _dynamicFactors;
            }
        }
        /// <summary>
        /// Список всех единиц измерения
        /// </summary>
        public static List<string> AllUnits
        {
            get
            {
                var lst = new List<string>();
                if (_checkAvailable)
                {
                    // Only types that have a scale table are listed, so Unknown and types removed
                    // by RemoveUnits are left out.
                    foreach (int type in _scaleValues.Keys)
                    {
                        var arr = AvailableUnits(type);
                        if (arr != null)
                            lst.AddRange(arr.Where(item => _available[type].ContainsKey(item) && _available[type][item]));
                    }
                }
                else
                {
                    foreach (int type in _scaleValues.Keys)
                    {
                        var arr = AvailableUnits(type);
                        if (arr != null)
                            lst.AddRange(arr);
                    }
                }
                return lst;
            }
        }
        /// <summary>
        /// Список всех единиц измерения в убывающем порядке числа букв
        /// </summary>
        public static List<string> AllUnitsDescending
        {
            get
            {
                var lst = new List<string>();
                if (_checkAvailable)
                {
                    foreach (int type in _scaleValues.Keys)
                    {
                        var arr = AvailableUnits(type);
                        if (arr != null)
                            lst.InsertRange(0, arr.Where(item => _available[type].ContainsKey(item) && _available[type][item]).Reverse());
                    }
                }
                else
                {
                    foreach (int type in _scaleValues.Keys)
                    {
                        var arr = AvailableUnits(type);
                        if (arr != null)
                            lst.InsertRange(0, arr.Reverse());
                    }
                }
                // The list is sorted by name length with the longest first, so "km2" precedes "km"
                // and "m". The sort is stable, so names of equal length keep the order built
                // above.
                lst = lst.OrderByDescending(item => item.Length).ToList();
                return lst;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Конвертировать значение с учетом смещения нуля к базовой единице измерения
        /// </summary>
        /// <param name="value">Значение</param>
        /// <param name="unit">Целевая единица измерения (если определен тип величины type)</param>
        /// <param name="type">Ссылка на выбранный тип величины</param>
        /// <returns></returns>
        public static double Convert(double value, string unit, ref int type)
        {
            // BaseUnits[type] is read with the type as passed, before ScaleFactorSet can change
            // it. For Unknown this reads the empty string stored for Unknown, so the pair lookup
            // in ValueType falls back to the unit alone. ScaleFactorSet then writes the found type
            // back through the reference. With the base unit as target, Convert(5, "km", ref
            // length) is 5 * (1 / 1000) = 0.005.
            double scale = ScaleFactorSet(ref type, unit, BaseUnits[type]);
            // The type here is the one ScaleFactorSet may have just resolved, so the base unit
            // read now can differ from the one read on the line above when the type was Unknown.
            // The scale is passed in so the delta uses exactly the factor applied to the value.
            double delta = DeltaFactor(type, unit, BaseUnits[type], scale);
            return value * scale + delta;
        }

        /// <summary>
        /// Конвертировать значение с учетом смещения нуля из базовой единицы измерения
        /// </summary>
        /// <param name="value">Значение</param>
        /// <param name="unit">Целевая единица измерения (если определен тип величины type)</param>
        /// <param name="type">Ссылка на выбранный тип величины</param>
        /// <returns></returns>
        public static double ConvertBack(double value, string unit, ref int type)
        {
            // The same lookup as Convert, so that Convert followed by ConvertBack with equal
            // arguments returns the starting value, up to floating-point rounding.
            double scale = ScaleFactorSet(ref type, unit, BaseUnits[type]);
            double delta = DeltaFactor(type, unit, BaseUnits[type], scale);
            // This inverts Convert: the delta is removed first, then the result is divided by the
            // same scale. A zero scale, which no table entry produces, would give infinity or NaN.
            return (value - delta) / scale;
        }

        /// <summary>
        /// Очистить все параметрические таблицы
        /// </summary>
        public static void Clear()
        {
            int[] keys;
            keys = _baseUnits.Keys.ToArray();
            foreach (int type in keys)
                _baseUnits[type] = null;
            keys = _scaleValues.Keys.ToArray();
            foreach (int type in keys)
                _scaleValues[type] = new Dictionary<string, double>();
            keys = _deltaValues.Keys.ToArray();
            foreach (int type in keys)
                _deltaValues[type] = new Dictionary<string, double>();
            keys = _available.Keys.ToArray();
            foreach (int type in keys)
                _available[type] = new Dictionary<string, bool>();
        }

        /// <summary>
        /// Очистить определенную параметрическую таблицу
        /// </summary>
        /// <param name="key">Тип величины</param>
        public static void Clear(int key)
        {
            _baseUnits[key] = null;
            // The indexer also creates the entries for a type not seen before, so after this call
            // the type exists in all four tables.
            _scaleValues[key] = new Dictionary<string, double>();
            _deltaValues[key] = new Dictionary<string, double>();
            _available[key] = new Dictionary<string, bool>();
        }

        /// <summary>
        /// Установить статус доступности для имеющихся единиц измерения
        /// </summary>
        public static void SetAvailable(bool available = true)
        {
            int[] types = _available.Keys.ToArray();
            string[] names;
            foreach (int type in types)
            {
                // The keys are copied first because setting a value through the indexer while
                // enumerating Keys would throw.
                names = _available[type].Keys.ToArray();
                foreach (string name in names)
                    _available[type][name] = available;
            }
        }

        /// <summary>
        /// Установить статус доступности для единиц измерения определенного типа
        /// </summary>
        public static void SetAvailable(int type, bool available = true)
        {
            if (_available.ContainsKey(type))
            {
                // Only existing names change; an unknown type is ignored.
                string[] names = _available[type].Keys.ToArray();
                foreach (string name in names)
                    _available[type][name] = available;
            }
        }

        /// <summary>
        /// Получить словарь параметров преобразования
        /// </summary>
        /// <param name="type">Тип величины</param>
        /// <returns></returns>
        public static Dictionary<string, double> ScaleFactors(int type)
        {
            if (_scaleValues.ContainsKey(type))
                return _scaleValues[type];
            return null;
        }
        /// <summary>
        /// Получить словарь смещения нуля
        /// </summary>
        /// <param name="type">Тип величины</param>
        public static Dictionary<string, double> DeltaFactors(int type)
        {
            if (_deltaValues.ContainsKey(type))
                return _deltaValues[type];
            return null;
        }

        /// <summary>
        /// Определить словарь параметров доступности единиц измерения для определенного типа величины
        /// </summary>
        /// <param name="type">Тип величины</param>
        public static Dictionary<string, bool> AvailableSettings(int type)
        {
            if (_available.ContainsKey(type))
                return _available[type];
            return null;
        }

        /// <summary>
        /// Список доступных единиц измерения для определенного типа величины
        /// </summary>
        /// <param name="type">Тип величины</param>
        /// <returns>Возвращает единицы измерения или пустой список</returns>
        public static IEnumerable<string> AvailableUnits(int type)
        {
            if (_checkAvailable)
            {
                if (_available.ContainsKey(type))
                {
                    // The filter is lazy and reads the live dictionary, so changes made before
                    // enumeration are seen. Changing the dictionary during enumeration throws.
                    return _available[type].Where(item => item.Value).Select(item => item.Key);
                }
                // A type without an availability table gives an empty sequence, never null.
                return new string[] {};
            }
            else
            {
                if (_scaleValues.ContainsKey(type))
                    return _scaleValues[type].Keys;
                return new string[] { };
            }
        }

        /// <summary>
        /// Установка типа при его нулевом значении в переменной
        /// </summary>
        /// <param name="unit">Единица измерения</param>
        /// <param name="type">Ссылка</param>
        public static void CheckType(string unit, ref int type)
        {
            if (type == Unknown) 
                type = ValueType(unit);
        }
        /// <summary>
        /// Определение типа величины по единице измерения
        /// </summary>
        /// <param name="unit">Единица измерения</param>
        /// <returns>Возвращает тип величины или 0</returns>
        public static int ValueType(string unit)
        {
            // A null, empty or whitespace unit always gives Unknown without scanning the tables.
            if (!string.IsNullOrWhiteSpace(unit))
                foreach (var item in _scaleValues)
                    if (item.Value.ContainsKey(unit))
                        return item.Key;
            return Unknown;
        }
        /// <summary>
        /// Определение типа величины по единицам измерения
        /// </summary>
        /// <param name="unit">Единица измерения</param>
        /// <param name="targetUnit">Единица измерения</param>
        /// <returns>Возвращает тип величины или 0</returns>
        public static int ValueType(string unit, string targetUnit)
        {
            if (!string.IsNullOrWhiteSpace(unit) && !string.IsNullOrWhiteSpace(targetUnit))
            {
                foreach (var item in _scaleValues)
                    if (item.Value.ContainsKey(unit) && item.Value.ContainsKey(targetUnit))
                        return item.Key;
            }
            else
            {
                // The single-unit lookup is used only when one of the two names is blank. A pair
                // of two non-blank names that matches nothing stays Unknown.
                if (!string.IsNullOrWhiteSpace(unit))
                    return ValueType(unit);
                if (!string.IsNullOrWhiteSpace(targetUnit))
                    return ValueType(targetUnit);
            }
            return Unknown;
        }

        /// <summary>
        /// Фактор преобразования единицы к базовой единице (исходному значению)
        /// </summary>
        /// <param name="type">Тип величины</param>
        /// <param name="unit">Единица измерения</param>
        public static double UnitScaleFactor(int type, string unit)
        {
            if (_scaleValues.ContainsKey(type))
            {
                if (!string.IsNullOrWhiteSpace(unit) && _scaleValues[type].ContainsKey(unit))
                    return _scaleValues[type][unit];
                // A blank or unknown unit gets factor 1, the same as the base unit of most types.
                return 1;
            }
            return 1;
        }

        /// <summary>
        /// Проверка доступности единицы измерения
        /// </summary>
        /// <param name="type">Тип величины</param>
        /// <param name="unit">Единица измерения</param>
        public static bool UnitAvailable(int type, string unit)
        {
            // With the check off every unit counts as available, even one not defined for the
            // type.
            return !_checkAvailable || (_available.ContainsKey(type) && _available[type].ContainsKey(unit) && _available[type][unit]);
        }

        /// <summary>
        /// Конвертировать значение к базовой единице
        /// </summary>
        /// <param name="value">значение</param>
        /// <param name="targetUnit">Целевая единица измерения</param>
        public static double ToBaseUnit(double value, int type, string targetUnit)
        {
            // The base unit is read with the given type; Unknown gives the empty base name, so
            // only the scale factor of targetUnit is applied.
            return ConvertUnit(value, type, targetUnit, _baseUnits[type]);
        }

        /// <summary>
        /// Конвертировать значение из базовой единицы
        /// </summary>
        /// <param name="value">значение</param>
        /// <param name="targetUnit">Целевая единица измерения</param>
        public static double ToSelectedUnit(double value, int type, string targetUnit)
        {
            return ConvertUnit(value, type, _baseUnits[type], targetUnit);
        } 

        /// <summary>
        /// Преобразовать значение к другой единице измерения
        /// </summary>
        /// <param name="value">Исходное значение</param>
        /// <param name="type">Тип величины</param>
        /// <param name="inUnit">Исходная единица измерения</param>
        /// <param name="outUnit">Целевая единица измерения</param>
        public static double ConvertUnit(double value, int type, string inUnit, string outUnit)
        {
            return ConvertUnitWithDelta(value, type, inUnit, outUnit);
        }

        /// <summary>
        /// Преобразовать значение к другой единице измерения со смещением нуля
        /// </summary>
        /// <param name="value">Исходное значение</param>
        /// <param name="type">Тип величины</param>
        /// <param name="inUnit">Исходная единица измерения</param>
        /// <param name="outUnit">Целевая единица измерения</param>
        public static double ConvertUnitWithDelta(double value, int type, string inUnit, string outUnit)
        {
            // The factor is taken as ScaleFactor(type, outUnit, inUnit), which equals the inUnit
            // table factor divided by the outUnit table factor. For example, 2 "km" to "m" is 2 *
            // (1000 / 1) = 2000, and 2500 "mm" to "m" is 2500 * 0.001 = 2.5. When the units are
            // equal the value comes back unchanged, with no lookup and no delta.
            if (inUnit != outUnit)
                return value * ScaleFactor(type, outUnit, inUnit) + DeltaFactor(type, outUnit, inUnit);
            return value;
        }

        /// <summary>
        /// Преобразовать значение к другой единице измерения без смещения нуля
        /// </summary>
        /// <param name="value">Исходное значение</param>
        /// <param name="type">Тип величины</param>
        /// <param name="inUnit">Исходная единица измерения</param>
        /// <param name="outUnit">Целевая единица измерения</param>
        public static double ConvertUnitWithoutDelta(double value, int type, string inUnit, string outUnit)
        {
            // Only the scale is applied, which is the form for differences (such as a temperature
            // change) rather than absolute values.
            if (inUnit != outUnit)
                return value * ScaleFactor(type, outUnit, inUnit);
            return value;
        }

        /// <summary>
        /// Смещение нуля для единицы измерения
        /// </summary>
        /// <param name="type">Тип величины</param>
        /// <param name="unit">Единица измерения</param>
        public static double UnitDeltaFactor(int type, string unit)
        {
            if (_deltaValues.ContainsKey(type))
            {
                if (!string.IsNullOrWhiteSpace(unit) && _deltaValues[type].ContainsKey(unit))
                    return _deltaValues[type][unit];
                // A missing delta table, a blank unit or a unit without an entry all give 0.
                return 0;
            } 
            return 0;
        }
        
        /// <summary>
        /// Фактор преобразования для единицы измерения к целевой единице измерения (относительно базовой единицы)
        /// </summary>
        /// <param name="type">Тип величины</param>
        /// <param name="unit">Единица измерения</param>
        /// <param name="targetUnit">Целевая единица измерения</param>
        public static double ScaleFactor(int type, string unit, string targetUnit)
        {
            // The result is the targetUnit factor divided by the unit factor. For length,
            // ScaleFactor(length, "m", "km") is 1000 / 1 = 1000. An unknown unit counts as factor
            // 1 (see UnitScaleFactor), so it behaves like any unit whose factor is 1.
            if (unit != targetUnit)
                return UnitScaleFactor(type, targetUnit) / UnitScaleFactor(type, unit);
            return 1;
        }
        
        /// <summary>
        /// Изменение относительно базовой единицы
        /// </summary>
        /// <param name="type">Тип величины</param>
        /// <param name="targetUnit">Целевая единица измерения</param>
        public static double BaseScaleFactor(int type, string targetUnit)
        {
            // An Unknown type is first resolved from targetUnit. If that fails, the Unknown base
            // unit (empty) is compared, giving targetUnit's factor over 1.
            CheckType(targetUnit, ref type);
            var baseUnit = _baseUnits[type];
            if (baseUnit != targetUnit)
                return UnitScaleFactor(type, targetUnit) / UnitScaleFactor(type, baseUnit);
            return 1;
        }
        
        /// <summary>
        /// Изменение целевой единицы относительно базовой
        /// </summary>
        /// <param name="type">Тип величины</param>
        /// <param name="targetUnit">Целевая единица измерения</param>
        public static double TargetScaleFactor(int type, string targetUnit)
        {
            // This is the reciprocal of BaseScaleFactor. For length and "km" it is 1 / (1000 / 1)
            // = 0.001.
            return 1.0d / BaseScaleFactor(type, targetUnit);
        }

        /// <summary>
        /// Смещение нуля для единицы измерения к целевой единице измерения (относительно базовой единицы)
        /// </summary>
        /// <param name="type">Тип величины</param>
        /// <param name="unit">Единица измерения</param>
        /// <param name="targetUnit">Целевая единица измерения</param>
        public static double DeltaFactor(int type, string unit, string targetUnit, double? scale = null)
        {
            // A value in targetUnit becomes value * scale + delta in unit: both deltas take it
            // through the base unit, and the difference is divided by the factor of unit, which
            // is the targetUnit factor over the scale.
            if (unit != targetUnit)
                return (UnitDeltaFactor(type, targetUnit) - UnitDeltaFactor(type, unit)) * (scale ?? ScaleFactor(type, unit, targetUnit)) / UnitScaleFactor(type, targetUnit);
            return 0;
        }

        /// <summary>
        /// Смещение нуля базовой единицы относительно единицы измерения
        /// </summary>
        /// <param name="type">Тип величины</param>
        /// <param name="targetUnit">Целевая единица измерения</param>
        public static double BaseDeltaFactor(int type, string targetUnit, double? scale = null)
        {
            CheckType(targetUnit, ref type);
            // The base unit itself gives 0.
            return DeltaFactor(type, _baseUnits[type], targetUnit, scale);
        }
        /// <summary>
        /// Смещение нуля единицы измерения относительно базовой единицы
        /// </summary>
        /// <param name="type">Тип величины</param>
        /// <param name="targetUnit">Целевая единица измерения</param>
        public static double TargetDeltaFactor(int type, string targetUnit, double? scale = null)
        {
            // The counterpart of BaseDeltaFactor, as TargetScaleFactor is of BaseScaleFactor.
            CheckType(targetUnit, ref type);
            return DeltaFactor(type, targetUnit, _baseUnits[type], scale);
        }
        /// <summary>
        /// Установка единицы измерения по умолчанию
        /// </summary>
        /// <param name="unit">Устанавливаемая единица измерения</param>
        /// <param name="type">тип величины</param>
        public static void SetDefaultUnit(ref string unit, int type)
        {
            // An existing non-blank unit is kept; for a type without a base unit nothing changes.
            // The change is seen only through the reference.
            if (string.IsNullOrWhiteSpace(unit) && _baseUnits.ContainsKey(type))
                unit = _baseUnits[type];
        }
        /// <summary>
        /// Фактор преобразования для единицы измерения к целевой единице измерения с установкой типа величины при ссылке 
        /// и установкой единицы измерения к базовой единице, если не указано иное
        /// </summary>
        /// <param name="type">Ссылка на тип величины</param>
        /// <param name="unit">Единица измерения</param>
        /// <param name="targetUnit">Целевая единица измерения</param>
        public static double ScaleFactorSet(ref int type, string unit, string targetUnit)
        {
            // The type and default target are resolved only when the type is Unknown; a known type
            // is used as given, even if the units do not belong to it.
            if (type == Unknown)
            {
                type = ValueType(unit, targetUnit);
                // The default base unit is set in the local targetUnit, so the factor below uses
                // it when the caller passed a blank target.
                SetDefaultUnit(ref targetUnit, type);
            }
            return ScaleFactor(type, unit, targetUnit);
        }
        /// <summary>
        /// Фактор преобразования для единицы измерения к целевой единице измерения
        /// </summary>
        /// <param name="unit">Кортеж "тип величины"-"единица измерения"</param>
        /// <param name="targetUnit">Кортеж "тип величины"-"целевая единица измерения"</param>
        public static double ScaleFactor(Tuple<int, string> unit, Tuple<int, string> targetUnit)
        {
            // The type of targetUnit is ignored; both units are looked up in the type of the first
            // tuple.
            return ScaleFactor(unit.Item1, unit.Item2, targetUnit.Item2);
        }

        /// <summary>
        /// Изменение относительно базовой единицы
        /// </summary>
        /// <param name="targetUnit">Кортеж "тип величины"-"целевая единица измерения"</param>
        public static double BaseScaleFactor(Tuple<int, string> targetUnit)
        {
            return BaseScaleFactor(targetUnit.Item1, targetUnit.Item2);
        }

        /// <summary>
        /// Изменение целевой единицы относительно базовой
        /// </summary>
        /// <param name="targetUnit">Кортеж "тип величины"-"целевая единица измерения"</param>
        public static double TargetScaleFactor(Tuple<int, string> targetUnit)
        {
            return TargetScaleFactor(targetUnit.Item1, targetUnit.Item2);
        }

        /// <summary>
        /// Смещение нуля для единицы измерения к целевой единице измерения 
        /// с установкой типа величины при ссылке и установкой единицы измерения к базовой единице, если не указано иное
        /// </summary>
        /// <param name="type">Ссылка на тип величины</param>
        /// <param name="unit">Единица измерения</param>
        /// <param name="targetUnit">Целевая единица измерения</param>
        public static double DeltaFactorSet(ref int type, string unit, string targetUnit, double? scale = null)
        {
            if (type == Unknown)
            {
                type = ValueType(unit, targetUnit);
                SetDefaultUnit(ref targetUnit, type);
            }
            return DeltaFactor(type, unit, targetUnit, scale);
        }
        #endregion

        #region Add/Remove
        /// <summary>
        /// Копировать единицу измерения из другого типа величины
        /// </summary>
        /// <param name="sourceType">Тип-источник</param>
        /// <param name="targetType">Тип-назначенгие</param>
        /// <param name="unit">Единица измерения</param>
        /// <param name="targetBaseUnit">Базовая единица обоих типов</param>
        public static void CopyUnit(int sourceType, int targetType, string unit, string targetBaseUnit, string name = null)
        {
            // Both factors are taken against targetBaseUnit in the source type, so the copied unit
            // keeps the same ratio to that base unit in the target type. The delta is added only
            // when it is not 0.
            AddUnit(targetType, unit, ScaleFactor(sourceType, targetBaseUnit, unit), DeltaFactor(sourceType, targetBaseUnit, unit),
                UnitAvailable(sourceType, unit), name);
        }
        /// <summary>
        /// Добавить единицу измерения
        /// </summary>
        /// <param name="type">Тип величины</param>
        /// <param name="unit">Единица измерения</param>
        /// <param name="scaleToDefaultUnit">Множитель к базовой единице измерения</param>
        public static void AddUnit(int type, string unit, double scaleToDefaultUnit = 1, double deltaToDefaultUnit = 0, bool available = true, string name = null)
        {
            // A new type takes its first added unit as base; a base set to null by Clear is
            // replaced the same way.
            if (!_baseUnits.ContainsKey(type))
                _baseUnits.Add(type, unit);
            if (!_scaleValues.ContainsKey(type))
                _scaleValues.Add(type, new Dictionary<string, double>());
            if (!_deltaValues.ContainsKey(type))
                _deltaValues.Add(type, new Dictionary<string, double>());
            if (!_available.ContainsKey(type))
                _available.Add(type, new Dictionary<string, bool>());

            if (_baseUnits[type] == null)
                _baseUnits[type] = unit;

            // Existing entries are never overwritten, so adding an existing unit with a new factor
            // has no effect on its factor, delta or flag.
            if (!_scaleValues[type].ContainsKey(unit))
                _scaleValues[type].Add(unit, scaleToDefaultUnit);
            // Zero deltas are not stored, relying on the 0 default of UnitDeltaFactor.
            if (deltaToDefaultUnit != 0 && !_deltaValues[type].ContainsKey(unit))
                _deltaValues[type].Add(unit, deltaToDefaultUnit);
            if (!_available[type].ContainsKey(unit))
                _available[type].Add(unit, available);
            // Имя
            if (!_typeNames.ContainsKey(type))
                _typeNames.Add(type, name ?? type.ToString());
        }

        /// <summary>
        /// Удалить единицу измерения
        /// </summary>
        /// <param name="type">Тип величины</param>
        /// <param name="name">Единица измерения</param>
        public static void RemoveUnit(int type, string name)
        {
            // Removing a unit does not change the base unit, even if it was the removed one.
            if (_scaleValues.ContainsKey(type) && _scaleValues[type].ContainsKey(name))
                _scaleValues[type].Remove(name);
            if (_deltaValues.ContainsKey(type) && _deltaValues[type].ContainsKey(name))
                _deltaValues[type].Remove(name);
            if (_available.ContainsKey(type) && _available[type].ContainsKey(name))
                _available[type].Remove(name);
        }

        /// <summary>
        /// Удалить все единицы измерения определенного типа величины
        /// </summary>
        /// <param name="type">Тип величины</param>
        public static void RemoveUnits(int type)
        {
            // The base unit and type name stay, so AddUnit on this type recreates empty tables but
            // keeps the old base unit.
            if (_scaleValues.ContainsKey(type))
                _scaleValues.Remove(type);
            if (_deltaValues.ContainsKey(type))
                _deltaValues.Remove(type);
            if (_available.ContainsKey(type))
                _available.Remove(type);
        }

        /// <summary>
        /// Установить доступность отдельной единицы измерения
        /// </summary>
        /// <param name="type">Тип величины</param>
        /// <param name="unit">Единица измерения</param>
        /// <param name="available">Необходима к отображению</param>
        public static void SetAvailable(int type, string unit, bool available = true)
        {
            // Unlike the per-type SetAvailable, an unknown unit is added for an existing type, but
            // an unknown type is ignored.
            if (_available.ContainsKey(type))
                if (_available[type].ContainsKey(unit))
                    _available[type][unit] = available;
                else
                    _available[type].Add(unit, available);
        }
        #endregion
        #endregion
    }
}
