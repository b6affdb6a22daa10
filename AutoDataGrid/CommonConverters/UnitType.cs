/*
 * Lists the kinds of physical quantity a value can carry. Members after Unknown take consecutive
 * integers from 1, so inserting or reordering members changes their numeric values.
 */
namespace CommonConverters {
    public enum UnitType {
        /// <summary>
        /// Zero is also the value any uninitialized UnitType holds.
        /// </summary>
        Unknown = 0,
        Length,
        Angle,
        Mass,
        ElectricCharge,
        Time,
        Temperature,
        Currency,
        Area,
        Volume,
        TranslationalVelocity,
        TranslationalAcceleration,
        AngularVelocity,
        AngularAcceleration,
        TranslationalMomentum,
        AngularMomentum,
        MassDensity,
        ElectricChargeDensity,
        Force,
        Pressure,
        ForceDensity,
        MomentOfInertia,
        Torque, // Rotational Force, angular force
        Energy,
        Power,
        NoUnit
    }
}
