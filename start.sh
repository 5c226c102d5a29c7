#!/usr/bin/env bash
# Starts the portal API stand-in on http://localhost:5080 and the app on http://localhost:5000;
# the API stops when the app stops.
set -eum
cd "$(dirname "$0")"
dotnet build stubs/Api
dotnet run --no-build --project stubs/Api --urls http://localhost:5080 &
api=$!
trap 'kill -- -$api 2>/dev/null || true' EXIT
dotnet run --project src --urls http://localhost:5000
