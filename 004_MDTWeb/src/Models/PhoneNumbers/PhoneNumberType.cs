namespace MDTWeb.Models.PhoneNumbers
{
    /// <summary>
    /// Which of a trip's contact numbers is meant. Members carry default values zero to two, so
    /// reordering them changes any stored or transmitted number.
    /// </summary>
    public enum PhoneNumberType
    {
        /// <summary>
        /// Contact neummer van de reizigerservice.
        /// Contact phone number of the passenger service
        /// </summary>
        CustomerPhone, 

        /// <summary>
        /// Telefoonnummer van die bestemming waar die rit zelf ophaalt.
        /// Phone number of the destination where the trip is actually picked up.
        /// </summary>
        PickupPhone, 

        /// <summary>
        /// Telefoonnummer van die bestemming waar die rit zelf aflevert.
        /// Phone number of the destination where the trip is actually delivered.
        /// </summary>
        DropOffPhone
    }
}
