#!/usr/bin/env python3
"""Stand-in for the payment gateway, a billing service that can't be had here: it lets the site's
code run on this machine. It listens on 127.0.0.1:8081 and keeps its orders in memory.

- SOAP 1.1 at /TeltazoIPGRouteService.asmx: GetToken, Confirm, Reverse.
- REST at /api/Payment/GetToken, /api/Payment/Confirm, /api/Payment/Reverse (JSON).
- POST /Route/Payment: the payer's page with the order's amount, a card number box, Pay and Cancel;
  only Pay marks the order paid. Either posts the result back to the order's ReturnURL.
It checks neither SignData nor user name and password.
"""
import html, itertools, json, sys, time, uuid
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs
from xml.sax.saxutils import escape

NS = "http://tempuri.org/"
orders = {}
numbers = itertools.count(100001)


def get_token(req):
    try:
        amount = int(req.get("Amount") or 0)
    except ValueError:
        amount = 0
    if not req.get("MerchantID") or not req.get("TerminalID"):
        return {"ResCod": 1, "Message": "شماره پذیرنده و شماره پایانه لازم است"}
    if amount <= 0:
        return {"ResCod": 2, "Message": "مبلغ باید بیشتر از صفر باشد"}
    token = uuid.uuid4().hex
    orders[token] = dict(req, Amount=amount, Token=token, paid=False, confirmed=False, reversed=False)
    return {"ResCod": 0, "Message": "توکن صادر شد", "Token": token}


def transaction(token, done, message):
    order = orders.get(token)
    if order is None:
        return {"ResCod": 3, "Message": "توکن نامعتبر است"}
    if not order["paid"]:
        return {"ResCod": 4, "Message": "تراکنش پرداخت نشده است"}
    if order[done]:
        return {"ResCod": 5, "Message": "این درخواست قبلا انجام شده است"}
    order[done] = True
    fields = ("MerchantID", "TerminalID", "TransNo", "TransDate", "Amount", "RefNo", "TraceNo",
              "InvoiceNo", "OrderID", "CardNo", "ExtraInf", "AppExtraInf", "Token")
    return dict({"ResCod": 0, "Message": message}, **{k: order.get(k) for k in fields})


def confirm(req):
    return transaction(req.get("Token"), "confirmed", "تراکنش تایید شد")


def reverse(req):
    return transaction(req.get("Token"), "reversed", "تراکنش برگشت خورد")


METHODS = {"GetToken": get_token, "Confirm": confirm, "Reverse": reverse}


def from_xml(element):
    children = list(element)
    if not children:
        return element.text or ""
    return {child.tag.split("}")[-1]: from_xml(child) for child in children}


def to_xml(value):
    if isinstance(value, dict):
        return "".join("<%s>%s</%s>" % (k, to_xml(v), k) for k, v in value.items() if v is not None)
    return escape(str(value))


def form_page(title, action, fields, body=""):
    inputs = "".join('<input type="hidden" name="%s" value="%s" />' % (html.escape(k), html.escape(str(v)))
                     for k, v in fields.items())
    return ('<!DOCTYPE html><html lang="fa" dir="rtl"><head><meta charset="utf-8" /><title>%s</title></head>'
            '<body><h1>%s</h1><form method="post" action="%s">%s%s</form></body></html>'
            % (title, title, html.escape(action), inputs, body))


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def send(self, status, content_type, text):
        data = text.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", content_type + "; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode("utf-8")
        path = self.path.split("?")[0]
        if path == "/TeltazoIPGRouteService.asmx":
            call = list(ET.fromstring(body).find("{http://schemas.xmlsoap.org/soap/envelope/}Body"))[0]
            name = call.tag.split("}")[-1]
            result = METHODS[name](from_xml(list(call)[0]))
            self.send(200, "text/xml", '<?xml version="1.0" encoding="utf-8"?><soap:Envelope '
                      'xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/"><soap:Body><%sResponse xmlns="%s">'
                      '<%sResult>%s</%sResult></%sResponse></soap:Body></soap:Envelope>'
                      % (name, NS, name, to_xml(result), name, name))
        elif path.startswith("/api/Payment/") and path[13:] in METHODS:
            self.send(200, "application/json", json.dumps(METHODS[path[13:]](json.loads(body))))
        elif path in ("/Route/Payment", "/Route/Pay"):
            form = {k: v[0] for k, v in parse_qs(body).items()}
            order = orders.get(form.get("Token"))
            if order is None:
                self.send(400, "text/html", form_page("توکن نامعتبر است", "", {}))
            elif path == "/Route/Payment":
                self.send(200, "text/html", form_page(
                    "پرداخت %s ریال" % format(order["Amount"], ","), "/Route/Pay", {"Token": order["Token"]},
                    '<p>شماره کارت: <input name="CardNo" /></p>'
                    '<button name="Action" value="Pay">پرداخت</button> <button name="Action" value="Cancel">انصراف</button>'))
            else:
                paid = form.get("Action") == "Pay"
                if paid:
                    card = form.get("CardNo", "")
                    order.update(paid=True, CardNo=card[:6] + "******" + card[-4:], TransNo=str(next(numbers)),
                                 RefNo=next(numbers), TraceNo=str(next(numbers)), TransDate=time.strftime("%Y/%m/%d %H:%M:%S"))
                result = {"ResCod": 0 if paid else 6, "Message": "پرداخت انجام شد" if paid else "پرداخت لغو شد"}
                for k in ("MerchantID", "TerminalID", "InvoiceNo", "OrderID", "ExtraInf", "Token"):
                    result[k] = order.get(k) or ""
                result["AppExtraInf"] = json.dumps(order.get("AppExtraInf") or {}, ensure_ascii=False)
                self.send(200, "text/html", form_page("بازگشت به سایت پذیرنده", order["ReturnURL"], result,
                                                      "<script>document.forms[0].submit();</script>"))
        else:
            self.send(404, "text/plain", "not found")


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8081), Handler).serve_forever()
