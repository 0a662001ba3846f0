/*
 * Validates a birth date. An empty value is accepted only when the field is not required, and a
 * filled date must be more than 18 years before the current moment.
 */
using Rallanix.Resx;
using System;

namespace Rallanix.Model.Entry
{
    public class BirthDateEntry : DateEntry
    {
        public BirthDateEntry()
        {

        }

        new public bool Validate()
        {
            IsValid = !Required || Value.HasValue;
            // Si no es obligatorio y sí viene vacío
            if (!Required)
            {
                if (!Value.HasValue)
                {
                    IsValid = true;
                    ShowRequired = false;
                    return IsValid;
                }
            } 
            else // Si es obligatorio
            {
                // Required and empty: IsValid is already false from the first assignment, so
                // ShowRequired turns true.
                if (!Value.HasValue)
                {
                    Message = AppResources.RequiredMessage;
                    ShowRequired = !IsValid;
                    return IsValid;
                }
            }
            // Si tiene fecha la validación es menor a la fecha de mayoria de edad
            DateTime birthMajorityAge = Value.Value.AddYears(18);
            // Example: a birth date 17 years ago gives a majority date one year in the future,
            // which is not before DateTime.Now, so IsValid is false and the adult-only message is
            // set.
            IsValid = birthMajorityAge < DateTime.Now;
            if (!IsValid)
            {
                Message = "Debe ser mayor de edad para poder registrarse";
                ShowRequired = !IsValid;
                return IsValid;
            } 
            else
            {
                ShowRequired = !IsValid;
                return IsValid;
            }


        }
    }
}
