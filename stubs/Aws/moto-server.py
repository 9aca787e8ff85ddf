#!/usr/bin/env python3
# Stand-in for AWS (S3 and DynamoDB): starts moto's server (the moto package, a local AWS mock) on 127.0.0.1 and
# writes an AWS credentials/config file pair with the profile "DalraDor" whose endpoint_url is that server.
#
#   python3 stubs/Aws/moto-server.py [--port 5005] [--dir DIR]
#
# DIR (default: build/Aws beside stubs/) gets "credentials" and "config"; point the SDK at them with
# AWS_SHARED_CREDENTIALS_FILE=DIR/credentials and AWS_CONFIG_FILE=DIR/config. The server runs until it is stopped.
import argparse
import os
import sys
import types

parser = argparse.ArgumentParser(description="moto server on 127.0.0.1 with an AWS profile DalraDor pointing at it")
parser.add_argument("--port", type=int, default=5005)
parser.add_argument("--dir", default=os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "..", "build", "Aws"))
args = parser.parse_args()

directory = os.path.abspath(args.dir)
os.makedirs(directory, exist_ok=True)
with open(os.path.join(directory, "credentials"), "w") as f:
    f.write("[DalraDor]\naws_access_key_id = testing\naws_secret_access_key = testing\n")
with open(os.path.join(directory, "config"), "w") as f:
    f.write("[profile DalraDor]\nregion = us-east-1\nendpoint_url = http://127.0.0.1:%d\n" % args.port)
print("AWS_SHARED_CREDENTIALS_FILE=" + os.path.join(directory, "credentials"))
print("AWS_CONFIG_FILE=" + os.path.join(directory, "config"), flush=True)

# moto's server imports flask_cors, which this machine's Python lacks; CORS headers only matter to browsers.
try:
    import flask_cors  # noqa: F401
except ImportError:
    shim = types.ModuleType("flask_cors")
    shim.CORS = lambda app, *a, **k: app
    sys.modules["flask_cors"] = shim

from moto.server import main  # noqa: E402

main(["-H", "127.0.0.1", "-p", str(args.port)])
