#!/usr/bin/env python3
# Stand-in for a user's earlier browser sign-in (the SDK opens the sign-in page in the desktop's browser, which a headless
# machine has not): signs in to the backend stand-in with a password and, for a client id, keeps the refresh token where
# the SDK keeps it after its own sign-in (the SDK's settings off Windows: ElviDex/sdk.json in the user's application data
# folder, under the SHA-256 of the client id), so that the client's next sign-in refreshes it. Prints the access token
# (e.g. for pushing Stargate commands as the web frontend does).
import argparse
import hashlib
import json
import os
import urllib.parse
import urllib.request

parser = argparse.ArgumentParser(description="Signs in to the backend stand-in.")
parser.add_argument("url", help="the stand-in, e.g. http://127.0.0.1:5000")
parser.add_argument("--client-id", help="keep the refresh token for this client id of the SDK")
parser.add_argument("--user", default="user@example.com")
parser.add_argument("--password", default="password")
args = parser.parse_args()

form = {"grant_type": "password", "username": args.user, "password": args.password}
if args.client_id:
    form["client_id"] = args.client_id
with urllib.request.urlopen(args.url.rstrip("/") + "/oauth/token", urllib.parse.urlencode(form).encode()) as response:
    tokens = json.load(response)

if args.client_id:
    folder = os.path.join(os.environ.get("XDG_CONFIG_HOME") or os.path.expanduser("~/.config"), "ElviDex")
    path = os.path.join(folder, "sdk.json")
    settings = {}
    if os.path.exists(path):
        with open(path) as f:
            settings = json.load(f) or {}
    settings.setdefault(hashlib.sha256(args.client_id.encode()).hexdigest(), {})["RefreshToken"] = tokens["refresh_token"]
    os.makedirs(folder, exist_ok=True)
    with open(path, "w") as f:
        json.dump(settings, f, indent=2)
print(tokens["access_token"])
