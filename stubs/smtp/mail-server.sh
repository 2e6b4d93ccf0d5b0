#!/bin/sh
# Stand-in for the suggestion box's mail server (mail.teamnovak.example, port 587), which can't
# be had here. It hands on to Python's own smtpd module, which receives SMTP for real and prints
# each message it gets. Map mail.teamnovak.example to 127.0.0.1 in /etc/hosts first; port 587
# needs root.
exec python3 -u -m smtpd -n -c DebuggingServer 127.0.0.1:587
