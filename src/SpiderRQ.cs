/*
 * Builds OTA request messages as XML strings by plain concatenation, one static method per message
 * type. Each method copies the same seven HotSpiderSettings fields into locals and emits an
 * identical POS header with requestor ID, message password, ID context, company name and booking
 * channel, followed by a body that differs per message. The settings are read at call time, so
 * they reflect whatever setConfiguration has loaded by then, and each message takes a fresh value
 * from HotelInterfaceTools.TimeStamp. Only HotelInvCountNotifRQString takes input beyond the
 * settings: a file whose text becomes the body.
 */
using System;
using System.IO;

namespace Spider
{
    /// <summary>
    /// Holds no state; every method is static and returns a new string without sending it anywhere.
    /// </summary>
    class SpiderRQ
    {
        /// <summary>
        /// Reads the whole file at path and places its text, unchanged, inside the Inventories
        /// element, so the file must hold a well-formed XML fragment for the result to parse.
        /// File.ReadAllText throws if the file cannot be read, and then no string is built.
        /// </summary>
        public static string HotelInvCountNotifRQString(string path)
        {
            string inventories = File.ReadAllText(path);
            // The locals only shorten the concatenation below; they hold the settings as they
            // stand at the moment of the call.
            string REQUESTORID = HotSpiderSettings.requestorID;
            string MESSAGEPASSWORD = HotSpiderSettings.messagePassword;
            string ID_CONTEXT = HotSpiderSettings.id_context;
            string COMPANYNAME = HotSpiderSettings.companyName;
            string HOTELCODE = HotSpiderSettings.hotelCode;
            string HOTELNAME = HotSpiderSettings.hotelName;
            string BOOKINGCHANNEL = HotSpiderSettings.bookingChannel;

            // The \r\n sequences and leading spaces only lay out the output for reading, but the
            // line break and spaces written before the inserted inventories become text inside
            // Inventories. Here HotelCode and HotelName sit on Inventories itself, not on a nested
            // hotel element as in the other three messages.
            string RQString = "<OTA_HotelInvCountNotifRQ PrimaryLangID=\"en\" TimeStamp=\"" + HotelInterfaceTools.TimeStamp() +
                                "\"\r\n    Target=\"Production\" Version=\"1.000\"\r\n    xmlns=\"http://www.opentravel.org/OTA/2003/05\"" +
                                "\r\n    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" " +
                                "\r\n    xsi:schemaLocation=\"http://www.opentravel.org/OTA/2003/05 OTA_HotelInvCountNotifRQ.xsd\">" +
                                "\r\n    <POS>\r\n        <Source>\r\n            <RequestorID ID=\"" + REQUESTORID +
                                "\" MessagePassword=\"" + MESSAGEPASSWORD + "\" ID_Context=\"" + ID_CONTEXT + "\">" +
                                "\r\n                <CompanyName>"+ COMPANYNAME+ "</CompanyName>\r\n            </RequestorID>" +
                                "\r\n            <BookingChannel Type=\"" + BOOKINGCHANNEL+ "\" />" +
                                "\r\n        </Source>\r\n    </POS>" +
                                "\r\n    <Inventories HotelCode=\"" + HOTELCODE + "\" HotelName=\"" + HOTELNAME + "\">" +
                                "\r\n    "+ inventories+ "</Inventories>" +
                                "\r\n</OTA_HotelInvCountNotifRQ>";
            return RQString;
        }

        /// <summary>
        /// Builds an OTA_ReadRQ asking for the hotel's reservations with SelectionType Undelivered;
        /// it takes no arguments, so the hotel is identified only by hotelCode and hotelName from
        /// the settings.
        /// </summary>
        public static string Reservation()
        {
            string REQUESTORID = HotSpiderSettings.requestorID;
            string MESSAGEPASSWORD = HotSpiderSettings.messagePassword;
            string ID_CONTEXT = HotSpiderSettings.id_context;
            string COMPANYNAME = HotSpiderSettings.companyName;
            string HOTELCODE = HotSpiderSettings.hotelCode;
            string HOTELNAME = HotSpiderSettings.hotelName;
            string BOOKINGCHANNEL = HotSpiderSettings.bookingChannel;

            // This is the only message here declared as Version 2.000; the other three use 1.000.
            string RQString = "<OTA_ReadRQ PrimaryLangID=\"en\" TimeStamp=\"" + HotelInterfaceTools.TimeStamp() +
                                  "\"\r\n    Target=\"Production\" Version=\"2.000\"\r\n    xmlns=\"http://www.opentravel.org/OTA/2003/05\"" +
                                  "\r\n    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" " +
                                  "\r\n    xsi:schemaLocation=\"http://www.opentravel.org/OTA/2003/05 OTA_ReadRQ.xsd\">" +
                                  "\r\n    <POS>\r\n        <Source>\r\n            <RequestorID ID=\"" + REQUESTORID +
                                  "\" MessagePassword=\"" + MESSAGEPASSWORD + "\" ID_Context=\"" + ID_CONTEXT + "\">" +
                                  "\r\n                <CompanyName>" + COMPANYNAME + "</CompanyName>\r\n            </RequestorID>" +
                                  "\r\n            <BookingChannel Type=\"" + BOOKINGCHANNEL + "\" />" +
                                  "\r\n        </Source>\r\n    </POS>" +
                                  "\r\n    <ReadRequests>\r\n" +
                                  "        <HotelReadRequest HotelCode=\"" + HOTELCODE + "\" HotelName=\"" + HOTELNAME + "\">" +
                                  "\r\n            <SelectionCriteria SelectionType=\"Undelivered\" />" +
                                  "\r\n        </HotelReadRequest>" +
                                  "\r\n    </ReadRequests>" +
                                  "\r\n</OTA_ReadRQ>";
            return RQString;
        }

        /// <summary>
        /// Builds an OTA_HotelDescriptiveInfoRQ for the configured hotel whose FacilityInfo sets
        /// SendGuestRooms to true, requesting guest room descriptions.
        /// </summary>
        public static string Rooms()
        {
            string REQUESTORID = HotSpiderSettings.requestorID;
            string MESSAGEPASSWORD = HotSpiderSettings.messagePassword;
            string ID_CONTEXT = HotSpiderSettings.id_context;
            string COMPANYNAME = HotSpiderSettings.companyName;
            string HOTELCODE = HotSpiderSettings.hotelCode;
            string HOTELNAME = HotSpiderSettings.hotelName;
            string BOOKINGCHANNEL = HotSpiderSettings.bookingChannel;

            string RQString = "<OTA_HotelDescriptiveInfoRQ PrimaryLangID=\"en\" TimeStamp=\"" + HotelInterfaceTools.TimeStamp() +
                                  "\"\r\n    Target=\"Production\" Version=\"1.000\"\r\n    xmlns=\"http://www.opentravel.org/OTA/2003/05\"" +
                                  "\r\n    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" " +
                                  "\r\n    xsi:schemaLocation=\"http://www.opentravel.org/OTA/2003/05 OTA_HotelDescriptiveInfoRQ.xsd\">" +
                                  "\r\n    <POS>\r\n        <Source>\r\n            <RequestorID ID=\"" + REQUESTORID +
                                  "\" MessagePassword=\"" + MESSAGEPASSWORD + "\" ID_Context=\"" + ID_CONTEXT + "\">" +
                                  "\r\n                <CompanyName>" + COMPANYNAME + "</CompanyName>\r\n            </RequestorID>" +
                                  "\r\n            <BookingChannel Type=\"" + BOOKINGCHANNEL + "\" />" +
                                  "\r\n        </Source>\r\n    </POS>" +
                                  "\r\n    <HotelDescriptiveInfos>\r\n" +
                                  "        <HotelDescriptiveInfo HotelCode=\"" + HOTELCODE + "\" HotelName=\"" + HOTELNAME + "\">" +
                                  "\r\n            <FacilityInfo SendGuestRooms=\"true\" />" +
                                  "\r\n        </HotelDescriptiveInfo>" +
                                  "\r\n    </HotelDescriptiveInfos>" +
                                  "\r\n</OTA_HotelDescriptiveInfoRQ>";
            return RQString;
        }

        /// <summary>
        /// Builds an OTA_HotelRatePlanRQ with one RatePlan holding only a self-closing HotelRef, so
        /// the request names the hotel and carries no dates or rate plan codes to narrow it.
        /// </summary>
        public static string RatePlans()
        {
            string REQUESTORID = HotSpiderSettings.requestorID;
            string MESSAGEPASSWORD = HotSpiderSettings.messagePassword;
            string ID_CONTEXT = HotSpiderSettings.id_context;
            string COMPANYNAME = HotSpiderSettings.companyName;
            string HOTELCODE = HotSpiderSettings.hotelCode;
            string HOTELNAME = HotSpiderSettings.hotelName;
            string BOOKINGCHANNEL = HotSpiderSettings.bookingChannel;

            string RQString = "<OTA_HotelRatePlanRQ PrimaryLangID=\"en\" TimeStamp=\"" + HotelInterfaceTools.TimeStamp() +
                                  "\"\r\n    Target=\"Production\" Version=\"1.000\"\r\n    xmlns=\"http://www.opentravel.org/OTA/2003/05\"" +
                                  "\r\n    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" " +
                                  "\r\n    xsi:schemaLocation=\"http://www.opentravel.org/OTA/2003/05 OTA_HotelRatePlanRQ.xsd\">" +
                                  "\r\n    <POS>\r\n        <Source>\r\n            <RequestorID ID=\"" + REQUESTORID +
                                  "\" MessagePassword=\"" + MESSAGEPASSWORD + "\" ID_Context=\"" + ID_CONTEXT + "\">" +
                                  "\r\n                <CompanyName>" + COMPANYNAME + "</CompanyName>\r\n            </RequestorID>" +
                                  "\r\n            <BookingChannel Type=\"" + BOOKINGCHANNEL + "\" />" +
                                  "\r\n        </Source>\r\n    </POS>" +
                                  "\r\n    <RatePlans>\r\n" +
                                  "        <RatePlan>\r\n" +
                                  "            <HotelRef HotelCode=\"" + HOTELCODE + "\" HotelName=\"" + HOTELNAME + "\" />" +
                                  "\r\n        </RatePlan>" +
                                  "\r\n    </RatePlans>" +
                                  "\r\n</OTA_HotelRatePlanRQ>";
            return RQString;
        }
    }
}
