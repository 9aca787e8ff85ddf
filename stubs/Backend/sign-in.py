#!/usr/bin/env python3
# Stand-in for a user signing in once in the browser: signs in at the backend stand-in with user and password under a
# client id (a plug-in's) and keeps the refresh token where the SDK keeps it off Windows (the JSON file of
# SdkEnvironmentJsonConfigSingleton: {sha256(client id): {"RefreshToken": ...}} in ElviDex/sdk.json of the user's
# application data folder). The plug-ins sign in with that token, as after a sign-in in the browser.
#   python3 stubs/Backend/sign-in.py <stand-in url> <client id> [user] [password]
import hashlib, json, os, sys, urllib.parse, urllib.request

url, client_id = sys.argv[1].rstrip("/"), sys.argv[2]
user = sys.argv[3] if len(sys.argv) > 3 else "user@example.com"
password = sys.argv[4] if len(sys.argv) > 4 else "password"
body = urllib.parse.urlencode({"grant_type": "password", "username": user, "password": password, "client_id": client_id}).encode()
token = json.load(urllib.request.urlopen(url + "/oauth/token", body))["refresh_token"]
path = os.path.join(os.environ.get("XDG_CONFIG_HOME") or os.path.expanduser("~/.config"), "ElviDex", "sdk.json")
os.makedirs(os.path.dirname(path), exist_ok=True)
values = json.load(open(path)) if os.path.exists(path) else {}
values.setdefault(hashlib.sha256(client_id.encode()).hexdigest(), {})["RefreshToken"] = token
with open(path, "w") as f:
    json.dump(values, f, indent=2)
print("signed in " + user + " for client " + client_id + " (" + path + ")")
