#!/usr/bin/env python3
"""Stand-in for the channel manager's OTA XML service, which can't be reached from here.

Usage: ota_server.py PORT DATA_DIR REQUESTOR_ID MESSAGE_PASSWORD HOTEL_CODE

Listens on 127.0.0.1:PORT and answers every POST, whatever its path, by the root element of the
posted XML document. Its state lives in DATA_DIR: reservations/ (one HotelReservation a file,
moved to reservations/delivered/ once sent), rooms.xml (GuestRoom elements), rateplans.xml
(RatePlan elements) and inventories/ (one file for each accepted inventory notification).
"""
import os
import shutil
import sys
import xml.etree.ElementTree as ET
from datetime import datetime
from http.server import BaseHTTPRequestHandler, HTTPServer

RESPONSES = {
    "OTA_ReadRQ": "OTA_ResRetrieveRS",
    "OTA_HotelDescriptiveInfoRQ": "OTA_HotelDescriptiveInfoRS",
    "OTA_HotelRatePlanRQ": "OTA_HotelRatePlanRS",
    "OTA_HotelInvCountNotifRQ": "OTA_HotelInvCountNotifRS",
}


def local(tag):
    return tag.rsplit("}", 1)[-1]


def strip_namespaces(elem):
    for e in elem.iter():
        e.tag = local(e.tag)
    return elem


def sort_attributes(elem):
    """The program's parsers expect each element's attributes in alphabetical order."""
    for e in elem.iter():
        e.attrib = dict(sorted(e.attrib.items()))
    return elem


class Channel:
    def __init__(self, data_dir, requestor_id, password, hotel_code):
        self.data_dir = data_dir
        self.requestor_id = requestor_id
        self.password = password
        self.hotel_code = hotel_code

    def path(self, *names):
        return os.path.join(self.data_dir, *names)

    def answer(self, body):
        try:
            request = strip_namespaces(ET.fromstring(body))
        except ET.ParseError as err:
            return self.error("OTA_ErrorRS", "1", "Kein gültiges XML: %s" % err)
        response = RESPONSES.get(request.tag)
        if response is None:
            return self.error("OTA_ErrorRS", "2", "Unbekannte Anfrage: %s" % request.tag)
        requestor = request.find(".//RequestorID")
        if requestor is None or requestor.get("ID") != self.requestor_id \
                or requestor.get("MessagePassword") != self.password:
            return self.error(response, "4", "Anmeldung abgelehnt")
        codes = [e.get("HotelCode") for e in request.iter() if "HotelCode" in e.attrib]
        if not codes or any(code != self.hotel_code for code in codes):
            return self.error(response, "6", "Unbekannter HotelCode")
        handler = getattr(self, request.tag)
        return handler(request, self.reply(response))

    def reply(self, name, success=True):
        root = ET.Element(name, TimeStamp=datetime.now().strftime("%Y-%m-%dT%H:%M:%S"), Version="1.000")
        if success:
            ET.SubElement(root, "Success")
        return root

    def error(self, name, error_type, text):
        root = self.reply(name, success=False)
        error = ET.SubElement(ET.SubElement(root, "Errors"), "Error", Type=error_type)
        error.text = text
        return root

    def OTA_ReadRQ(self, request, root):
        criteria = request.find(".//SelectionCriteria")
        if criteria is None or criteria.get("SelectionType") != "Undelivered":
            return self.error(root.tag, "3", "Nur SelectionType Undelivered wird unterstützt")
        reservations = ET.SubElement(root, "HotelReservations")
        folder = self.path("reservations")
        delivered = self.path("reservations", "delivered")
        os.makedirs(delivered, exist_ok=True)
        for name in sorted(os.listdir(folder)):
            if name.endswith(".xml"):
                reservations.append(ET.parse(os.path.join(folder, name)).getroot())
                shutil.move(os.path.join(folder, name), os.path.join(delivered, name))
        return root

    def guest_rooms(self):
        return ET.parse(self.path("rooms.xml")).getroot().iter("GuestRoom")

    def OTA_HotelDescriptiveInfoRQ(self, request, root):
        content = ET.SubElement(ET.SubElement(root, "HotelDescriptiveContents"), "HotelDescriptiveContent",
                                HotelCode=self.hotel_code)
        rooms = ET.SubElement(ET.SubElement(content, "FacilityInfo"), "GuestRooms")
        rooms.extend(self.guest_rooms())
        return root

    def OTA_HotelRatePlanRQ(self, request, root):
        plans = ET.SubElement(root, "RatePlans", HotelCode=self.hotel_code)
        plans.extend(ET.parse(self.path("rateplans.xml")).getroot().iter("RatePlan"))
        return root

    def OTA_HotelInvCountNotifRQ(self, request, root):
        known = {room.get("ID") for room in self.guest_rooms()}
        inventories = request.find("Inventories")
        if inventories is None:
            return self.error(root.tag, "3", "Keine Inventories")
        for control in inventories.iter("StatusApplicationControl"):
            if control.get("InvTypeCode") not in known:
                return self.error(root.tag, "5", "Unbekannter InvTypeCode: %s" % control.get("InvTypeCode"))
        folder = self.path("inventories")
        os.makedirs(folder, exist_ok=True)
        name = "%04d.xml" % (len(os.listdir(folder)) + 1)
        ET.ElementTree(inventories).write(os.path.join(folder, name), encoding="utf-8", xml_declaration=True)
        return root


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        root = sort_attributes(self.server.channel.answer(body))
        reply = ('<?xml version="1.0" encoding="UTF-8"?>\n' + ET.tostring(root, encoding="unicode")).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)


def main(argv):
    if len(argv) != 6:
        sys.exit(__doc__)
    server = HTTPServer(("127.0.0.1", int(argv[1])), Handler)
    server.channel = Channel(argv[2], argv[3], argv[4], argv[5])
    server.serve_forever()


if __name__ == "__main__":
    main(sys.argv)
